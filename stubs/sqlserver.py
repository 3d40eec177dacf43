#!/usr/bin/env python3
"""Stand-in for SQL Server, for the tests and the example of TelnoVik.Framework.

No SQL Server can be had here, so this small TDS 7.4 server listens on 127.0.0.1 and hands the
SQL that SqlClient sends to SQLite (one connection per client, all on one database file).
It turns into SQLite only the T-SQL forms that the project's own SQL uses, and serves the one
procedure the project calls, sp_yxpage, with the same paging as db/TelnoVik.sql.

    python3 stubs/sqlserver.py --port PORT --db FILE db/TelnoVik.sql
"""
import argparse
import datetime
import re
import socketserver
import sqlite3
import struct
import sys

PACKET_SIZE = 4096
COLLATION = b'\x09\x04\xd0\x00\x34'  # Latin1_General_CI_AS
SELECT_CMD, OTHER_CMD = 0xC1, 0xC3
DONE, DONEPROC, DONEINPROC = 0xFD, 0xFE, 0xFF


class SqlError(Exception):
    def __init__(self, number, message):
        Exception.__init__(self, message)
        self.number = number


# ---------------------------------------------------------------- T-SQL to SQLite

def translate(batch):
    """Splits a T-SQL batch into statements and turns each into SQLite's dialect."""
    literals = []

    def keep(m):
        literals.append(m.group(0))
        return '\x01'
    masked = re.sub(r"N?'(?:[^']|'')*'", keep, batch)
    found = iter(literals)
    out = []
    for stmt in masked.split(';'):
        if stmt.strip():
            out.append(re.sub('\x01', lambda m: next(found), translate_one(stmt)))
    return out


def top_level(s, start, word):
    """Index of the first `word` at parenthesis depth 0 from start, or -1."""
    depth = 0
    for m in re.finditer(r'\(|\)|\b%s\b' % word, s[start:], re.I):
        if m.group(0) == '(':
            depth += 1
        elif m.group(0) == ')':
            depth -= 1
        elif depth == 0:
            return start + m.start()
    return -1


def split_top(s):
    parts, depth, last = [], 0, 0
    for i, c in enumerate(s):
        depth += (c == '(') - (c == ')')
        if c == ',' and depth == 0:
            parts.append(s[last:i])
            last = i + 1
    return parts + [s[last:]]


def translate_one(s):
    s = re.sub(r'@@identity', 'last_insert_rowid()', s, flags=re.I)
    s = re.sub(r'\bisnull\s*\(', 'ifnull(', s, flags=re.I)
    s = re.sub(r'\bint\s+identity\s*\(\s*1\s*,\s*1\s*\)', 'integer', s, flags=re.I)
    s = re.sub(r'^(\s*delete)\s+(?!from\b)', r'\1 from ', s, flags=re.I)
    m = re.match(r'\s*update\s+(\w+)\s+set\s+(.*?)\s+from\s', s, re.I | re.S)
    if m:  # update T set T.c=a.c ... from T2 a where ...
        sets = re.sub(r'\b%s\.(\w+)\s*=' % m.group(1), r'\1=', m.group(2), flags=re.I)
        s = s[:m.start(2)] + sets + s[m.end(2):]
    m = re.match(r'\s*select\s', s, re.I)
    if m:  # alias=a+'x'+b in the select list
        end = top_level(s, m.end(), 'from')
        end = len(s) if end < 0 else end
        items = []
        for item in split_top(s[m.end():end]):
            a = re.match(r'\s*(\w+)\s*=(?!=)(.*)$', item, re.S)
            if a:
                expr = a.group(2).replace('+', '||') if '\x01' in a.group(2) else a.group(2)
                item = ' %s as %s ' % (expr.strip(), a.group(1))
            items.append(item)
        s = s[:m.end()] + ','.join(items) + s[end:]
    while True:  # select top n ... -> select ... limit n
        m = re.search(r'\bselect\s+top\s+(\d+)\s', s, re.I)
        if not m:
            return s
        depth, end = 0, len(s)
        for i in range(m.end(), len(s)):
            depth += (s[i] == '(') - (s[i] == ')')
            if depth < 0:
                end = i
                break
        s = s[:m.start()] + 'select ' + s[m.end():end] + ' limit ' + m.group(1) + ' ' + s[end:]


def run_script(db, path):
    """Runs a T-SQL script, batches split at `go` lines; a create procedure batch is taken as read."""
    text = re.sub(r'--[^\n]*', '', open(path, encoding='utf-8').read())
    for batch in re.split(r'^\s*go\s*$', text, flags=re.I | re.M):
        if re.match(r'\s*create\s+proc', batch, re.I):
            continue
        for stmt in translate(batch):
            try:
                db.execute(stmt)
            except sqlite3.OperationalError as e:
                if 'already exists' not in str(e):
                    raise


# ---------------------------------------------------------------- TDS values

class Reader(object):
    def __init__(self, data, pos=0):
        self.data, self.pos = data, pos

    def take(self, n):
        v = self.data[self.pos:self.pos + n]
        self.pos += n
        return v

    def unpack(self, fmt):
        v = struct.unpack_from(fmt, self.data, self.pos)
        self.pos += struct.calcsize(fmt)
        return v[0]

    def bvarchar(self):
        return self.take(self.unpack('<B') * 2).decode('utf-16-le')

    def type_info(self):
        t = self.unpack('<B')
        if t in (0x26, 0x68, 0x6D, 0x6F, 0x6E, 0x24):
            return t, self.unpack('<B')
        if t in (0x6A, 0x6C):
            size = self.unpack('<B')
            self.take(2)
            return t, size
        if t in (0xE7, 0xA7, 0xEF, 0xAF, 0xA5, 0xAD):
            size = self.unpack('<H')
            if t not in (0xA5, 0xAD):
                self.take(5)
            return t, size
        if t in (0x22, 0x23, 0x63):
            size = self.unpack('<i')
            if t != 0x22:
                self.take(5)
            return t, size
        fixed = {0x30: 1, 0x32: 1, 0x34: 2, 0x38: 4, 0x7F: 8, 0x3B: 4, 0x3E: 8, 0x3A: 4, 0x3D: 8}
        if t in fixed:
            return t, -fixed[t]
        raise SqlError(8016, 'The stand-in does not take TDS type 0x%02X.' % t)

    def value(self, t, size):
        if size < 0:
            raw = self.take(-size)
        elif t in (0x22, 0x23, 0x63):
            n = self.unpack('<i')
            raw = None if n < 0 else self.take(n)
        elif size == 0xFFFF:
            n = self.unpack('<Q')
            if n == 0xFFFFFFFFFFFFFFFF:
                raw = None
            else:
                chunks = []
                while True:
                    c = self.unpack('<I')
                    if c == 0:
                        break
                    chunks.append(self.take(c))
                raw = b''.join(chunks)
        elif t in (0xE7, 0xA7, 0xEF, 0xAF, 0xA5, 0xAD):
            n = self.unpack('<H')
            raw = None if n == 0xFFFF else self.take(n)
        else:
            raw = self.take(self.unpack('<B')) or None
        return None if raw is None else decode(t, raw)


def decode(t, raw):
    if t in (0xE7, 0xEF, 0x63):
        return raw.decode('utf-16-le')
    if t in (0xA7, 0xAF, 0x23):
        return raw.decode('latin-1')
    if t in (0xA5, 0xAD, 0x22):
        return bytes(raw)
    if t in (0x6D, 0x3B, 0x3E):
        return struct.unpack('<f' if len(raw) == 4 else '<d', raw)[0]
    if t in (0x6F, 0x3A, 0x3D):
        if len(raw) == 4:
            days, minutes = struct.unpack('<HH', raw)
            when = datetime.datetime(1900, 1, 1) + datetime.timedelta(days=days, minutes=minutes)
        else:
            days, ticks = struct.unpack('<iI', raw)
            when = datetime.datetime(1900, 1, 1) + datetime.timedelta(days=days, milliseconds=round(ticks * 10 / 3))
        return when.strftime('%Y-%m-%d %H:%M:%S')
    if t in (0x6A, 0x6C):
        return int.from_bytes(raw[1:], 'little') * (1 if raw[0] else -1)
    return int.from_bytes(raw, 'little', signed=t not in (0x30, 0x32, 0x68))


def column_type(values):
    """The TDS type of a column, read from its values: (type byte, size)."""
    present = [v for v in values if v is not None]
    if any(isinstance(v, bytes) for v in present):
        return 0xA5, 0xFFFF if any(len(v) > 8000 for v in present) else 8000
    if any(isinstance(v, str) for v in present) or not present:
        return 0xE7, 0xFFFF if any(len(str(v)) > 4000 for v in present) else 8000
    if any(isinstance(v, float) for v in present):
        return 0x6D, 8
    return 0x26, 4 if all(-2 ** 31 <= v < 2 ** 31 for v in present) else 8


def type_info(t, size):
    if t == 0xE7:
        return struct.pack('<BH', t, size) + COLLATION
    if t == 0xA5:
        return struct.pack('<BH', t, size)
    return struct.pack('<BB', t, size)


def encode(t, size, v):
    if t in (0xE7, 0xA5):
        raw = None if v is None else (v if t == 0xA5 else str(v).encode('utf-16-le'))
        if size == 0xFFFF:
            if raw is None:
                return b'\xff' * 8
            return struct.pack('<QI', len(raw), len(raw)) + raw + b'\0\0\0\0' if raw else b'\0' * 12
        return b'\xff\xff' if raw is None else struct.pack('<H', len(raw)) + raw
    if v is None:
        return b'\0'
    if t == 0x6D:
        return struct.pack('<Bd', 8, float(v))
    return struct.pack('<Bi' if size == 4 else '<Bq', size, int(v))


def bvarchar(s):
    raw = s.encode('utf-16-le')
    return struct.pack('<B', len(raw) // 2) + raw


def done(token, status, cmd, count):
    return struct.pack('<BHHQ', token, status, cmd, count)


def envchange(kind, new, old):
    body = struct.pack('<B', kind) + new + old
    return struct.pack('<BH', 0xE3, len(body)) + body


def error_token(number, message):
    body = (struct.pack('<iBB', number, 1, 16) + struct.pack('<H', len(message)) + message.encode('utf-16-le')
            + bvarchar('TELNOVIK') + bvarchar('') + struct.pack('<i', 1))
    return struct.pack('<BH', 0xAA, len(body)) + body


# ---------------------------------------------------------------- the server

class Session(socketserver.BaseRequestHandler):
    def setup(self):
        self.db = sqlite3.connect(self.server.db_file, timeout=10, isolation_level=None)
        self.tran = 0

    def finish(self):
        self.db.close()

    def recv_exact(self, n):
        data = b''
        while len(data) < n:
            chunk = self.request.recv(n - len(data))
            if not chunk:
                raise EOFError
            data += chunk
        return data

    def read_message(self):
        payload = b''
        while True:
            kind, status, length = struct.unpack('>BBH', self.recv_exact(8)[:4])
            payload += self.recv_exact(length - 8)
            if status & 1:
                return kind, payload

    def send(self, payload):
        step = PACKET_SIZE - 8
        chunks = [payload[i:i + step] for i in range(0, len(payload), step)] or [b'']
        for i, chunk in enumerate(chunks):
            last = i == len(chunks) - 1
            self.request.sendall(struct.pack('>BBHHBB', 0x04, 1 if last else 0, len(chunk) + 8, 0, (i + 1) % 256, 0) + chunk)

    def handle(self):
        try:
            while True:
                kind, payload = self.read_message()
                if kind == 0x12:
                    self.send(self.prelogin())
                elif kind == 0x10:
                    self.send(self.login())
                elif kind == 0x06:
                    self.send(done(DONE, 0x20, 0, 0))
                else:
                    self.send(self.request_answer(kind, payload))
        except (EOFError, ConnectionError):
            pass

    def prelogin(self):
        options = [(0, b'\x10\x00\x0f\xa0\x00\x00'), (1, b'\x02'), (2, b'\x00'), (3, b''), (4, b'\x00')]
        head, body, offset = b'', b'', 5 * len(options) + 1
        for token, data in options:
            head += struct.pack('>BHH', token, offset + len(body), len(data))
            body += data
        return head + b'\xff' + body

    def login(self):
        ack = struct.pack('<B', 1) + b'\x74\x00\x00\x04' + bvarchar('Microsoft SQL Server') + b'\x10\x00\x0f\xa0'
        return (envchange(1, bvarchar('TelnoVik'), bvarchar('master'))
                + envchange(7, struct.pack('<B', 5) + COLLATION, b'\0')
                + envchange(4, bvarchar(str(PACKET_SIZE)), bvarchar(str(PACKET_SIZE)))
                + struct.pack('<BH', 0xAD, len(ack)) + ack + done(DONE, 0, 0, 0))

    def request_answer(self, kind, payload):
        r = Reader(payload, struct.unpack_from('<I', payload)[0])  # past ALL_HEADERS
        try:
            if kind == 0x01:
                return self.run_batch(r.take(len(payload)).decode('utf-16-le'), {}, DONE)[0] + done(DONE, 0, 0, 0)
            if kind == 0x0E:
                return self.transaction(r)
            if kind == 0x03:
                return self.rpc(r)
            raise SqlError(8009, 'The stand-in does not take TDS packet type 0x%02X.' % kind)
        except SqlError as e:
            return error_token(e.number, str(e)) + done(DONEPROC if kind == 0x03 else DONE, 0x02, 0, 0)

    def transaction(self, r):
        request = r.unpack('<H')
        if request == 5:
            self.db.execute('begin')
            self.tran += 1
            return envchange(8, struct.pack('<BQ', 8, self.tran), b'\0') + done(DONE, 0, 0, 0)
        if request in (7, 8):
            if self.db.in_transaction:
                self.db.execute('commit' if request == 7 else 'rollback')
            return envchange(9 if request == 7 else 10, b'\0', struct.pack('<BQ', 8, self.tran)) + done(DONE, 0, 0, 0)
        raise SqlError(8009, 'The stand-in does not take transaction request %d.' % request)

    def run_batch(self, sql, params, token):
        """Runs each statement; returns the tokens and the last result's rows."""
        out, rows = b'', []
        for stmt in translate(sql):
            try:
                cur = self.db.execute(stmt, params)
                rows = cur.fetchall() if cur.description else []
            except (sqlite3.Error, ValueError) as e:
                raise SqlError(50000, str(e))
            if cur.description:
                out += self.result_set([d[0] for d in cur.description], rows) + done(token, 0x11, SELECT_CMD, len(rows))
            else:
                out += done(token, 0x11 if cur.rowcount >= 0 else 0x01, OTHER_CMD, max(cur.rowcount, 0))
        return out, rows

    def result_set(self, names, rows):
        types = [column_type([row[i] for row in rows]) for i in range(len(names))]
        out = struct.pack('<BH', 0x81, len(names))
        for name, (t, size) in zip(names, types):
            out += struct.pack('<IH', 0, 0x0001) + type_info(t, size) + bvarchar(name)
        for row in rows:
            out += b'\xd1' + b''.join(encode(t, size, v) for (t, size), v in zip(types, row))
        return out

    def rpc(self, r):
        name_len = r.unpack('<H')
        proc = {10: 'sp_executesql'}.get(r.unpack('<H'), '') if name_len == 0xFFFF else r.take(name_len * 2).decode('utf-16-le')
        r.take(2)
        params = []
        while r.pos < len(r.data) and r.data[r.pos] not in (0x80, 0xFF):
            name = r.bvarchar()
            status = r.unpack('<B')
            t, size = r.type_info()
            params.append((name, status, r.value(t, size)))
        proc = proc.split('.')[-1].strip('[]').lower()
        if proc == 'sp_executesql':
            return self.executesql(params)
        if proc == 'sp_yxpage':
            return self.sp_yxpage(params)
        raise SqlError(2812, "Could not find stored procedure '%s'." % proc)

    def executesql(self, params):
        declared = params[1][2] if len(params) > 1 else ''
        values = {}
        for name, status, value in params[2:]:
            if status & 0x02 and not status & 0x01:
                raise SqlError(8178, "The parameterized query '(%s)' expects the parameter '%s', which was not supplied." % (declared, name))
            values[name.lstrip('@')] = value
        out = self.run_batch(params[0][2], values, DONEINPROC)[0]
        return out + struct.pack('<Bi', 0x79, 0) + done(DONEPROC, 0, 0, 0)

    def sp_yxpage(self, params):
        p = {}
        for ordinal, (name, status, value) in enumerate(params):
            if not status & 0x02 or status & 0x01:
                p[name.lstrip('@').lower()] = (ordinal, name, value)
        for name in ('@SQL', '@OrderBy', '@CurPage', '@PageRows', '@TotalRecorder'):
            if name[1:].lower() not in p:
                raise SqlError(201, "Procedure or function 'sp_yxpage' expects parameter '%s', which was not supplied." % name)
        sql, order = p['sql'][2], p['orderby'][2]
        cur_page, page_rows = int(p['curpage'][2]), int(p['pagerows'][2])
        total = self.run_batch('select count(1) from (%s) t' % sql, {}, DONEINPROC)[1][0][0]
        out = self.run_batch('select * from (select row_number() over(order by %s) yx_rownum, * from (%s) t) p'
                             ' where yx_rownum between %d and %d order by yx_rownum'
                             % (order, sql, (cur_page - 1) * page_rows + 1, cur_page * page_rows), {}, DONEINPROC)[0]
        ordinal, name = p['totalrecorder'][:2]
        ret = struct.pack('<H', ordinal) + bvarchar(name) + struct.pack('<BIH', 0x01, 0, 0) + type_info(0x26, 4) + encode(0x26, 4, total)
        return out + struct.pack('<Bi', 0x79, 0) + b'\xac' + ret + done(DONEPROC, 0, 0, 0)


class Server(socketserver.ThreadingMixIn, socketserver.TCPServer):
    allow_reuse_address = True
    daemon_threads = True


def main():
    ap = argparse.ArgumentParser(description='SQL Server stand-in: TDS on 127.0.0.1, SQL handed to SQLite')
    ap.add_argument('--port', type=int, default=14330)
    ap.add_argument('--db', required=True, help='the SQLite database file')
    ap.add_argument('script', nargs='?', help='T-SQL script run at start (batches split at go lines)')
    args = ap.parse_args()
    if args.script:
        db = sqlite3.connect(args.db, isolation_level=None)
        run_script(db, args.script)
        db.close()
    server = Server(('127.0.0.1', args.port), Session)
    server.db_file = args.db
    print('listening on 127.0.0.1:%d' % args.port, flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == '__main__':
    sys.exit(main())
