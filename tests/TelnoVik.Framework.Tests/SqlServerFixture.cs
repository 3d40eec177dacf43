/*
 * One database for every test class in the "Database" collection. The constructor walks up to the
 * folder holding db/TelnoVik.sql, takes a free loopback port and starts stubs/sqlserver.py there
 * on a new temp database file. It then waits until the port accepts connections and points
 * DbHelperSQL's static connection string at it. Clear empties tables, and Dispose stops the
 * process and deletes the file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TelnoVik.DBUtility;
using Xunit;

namespace TelnoVik.Framework.Tests
{
    /// <summary>
    /// Starts stubs/sqlserver.py (the SQL Server stand-in) on a free loopback port with a fresh
    /// database made from db/TelnoVik.sql, and points DbHelperSQL at it.
    /// </summary>
    public class SqlServerFixture : IDisposable
    {
        private readonly Process server;
        /// <summary>
        /// GetTempFileName creates an empty file. Only its name is kept: the file is deleted before
        /// start, so the script gets a path with no file.
        /// </summary>
        private readonly string dbFile = Path.GetTempFileName();

        public SqlServerFixture()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // The walk starts in the test binaries' folder. If no ancestor holds the script,
            // GetDirectoryName ends at null and Path.Combine throws.
            while (!File.Exists(Path.Combine(root, "db", "TelnoVik.sql")))
            {
                root = Path.GetDirectoryName(root);
            }
            // Port 0 lets the system choose a free port. The listener stops right away so the
            // script can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            File.Delete(dbFile);
            server = Process.Start(new ProcessStartInfo("python3",
                string.Format("stubs/sqlserver.py --port {0} --db \"{1}\" db/TelnoVik.sql", port, dbFile))
            {
                WorkingDirectory = root,
                UseShellExecute = false
            });
            // Up to 100 tries, 100 ms apart, about ten seconds. If the port never opens, the loop
            // ends anyway and the first query fails instead.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (TcpClient client = new TcpClient("127.0.0.1", port)) break;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            DbHelperSQL.connectionString = string.Format("Data Source=127.0.0.1,{0};Initial Catalog=TelnoVik;User ID=sa;Password=telnovik", port);
        }

        /// <summary>Empties the given tables, so that a test starts from known rows.</summary>
        public static void Clear(params string[] tables)
        {
            foreach (string table in tables)
            {
                DbHelperSQL.ExecuteSql("delete from " + table);
            }
        }

        public void Dispose()
        {
            // The process is killed only while running. Waiting for exit before deleting lets the
            // file go free.
            if (!server.HasExited) server.Kill();
            server.WaitForExit();
            File.Delete(dbFile);
        }
    }

    /// <summary>
    /// xUnit makes one SqlServerFixture before the first test of the collection and disposes it
    /// after the last.
    /// </summary>
    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<SqlServerFixture>
    {
    }
}
