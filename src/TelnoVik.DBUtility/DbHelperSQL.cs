/*
 * Runs SQL Server commands using a connection string read once from appSettings into a static
 * field. Exists and GetSingle lead to ExecuteScalar, while Query, ExecuteQuery, dataSet and
 * RunProcedure lead to Fill. These and ExecuteSql open a new connection through PrepareCommand and
 * dispose it before returning. ExecuteSqlTran builds its own command inside a transaction, and
 * ExecuteReader leaves its connection open for the returned reader.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace TelnoVik.DBUtility
{
    /// <summary>
    /// 数据访问抽象基础类（SQL Server）
    /// </summary>
    public abstract class DbHelperSQL
    {
        /// <summary>
        /// 数据库连接字符串，取自 appSettings 的 ConnectionString
        /// </summary>
        public static string connectionString = ConfigurationManager.AppSettings["ConnectionString"];

        /// <summary>
        /// 是否存在（查询结果的第一个值不为 0）
        /// </summary>
        public static bool Exists(string strSql, params SqlParameter[] cmdParms)
        {
            // GetSingle gives null for no row or DBNull, and Exists counts that as false.
            object obj = GetSingle(strSql, cmdParms);
            // Any other value is parsed from its text form, so 3 gives true and 0 gives false;
            // text that is not an integer makes int.Parse throw FormatException.
            return obj != null && int.Parse(obj.ToString()) != 0;
        }

        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        public static int ExecuteSql(string SQLString, params SqlParameter[] cmdParms)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand())
            {
                PrepareCommand(cmd, connection, CommandType.Text, SQLString, cmdParms);
                int rows = cmd.ExecuteNonQuery();
                // Clearing detaches the caller's SqlParameter objects, because ADO.NET refuses a
                // parameter that already belongs to another command's collection; the same array
                // can then be passed again.
                cmd.Parameters.Clear();
                return rows;
            }
        }

        /// <summary>
        /// 在一个事务中执行多条SQL语句；出错时回滚并返回 0
        /// </summary>
        public static int ExecuteSqlTran(List<string> SQLStringList)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                // All statements share this transaction, so either all are committed or, after a
                // SqlException, the rollback undoes them together.
                SqlTransaction tx = conn.BeginTransaction();
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.Transaction = tx;
                try
                {
                    int count = 0;
                    foreach (string strsql in SQLStringList)
                    {
                        // Entries of length 0 or 1 after trimming, such as "" or ";", are skipped
                        // rather than sent.
                        if (strsql.Trim().Length > 1)
                        {
                            cmd.CommandText = strsql;
                            // The total adds the rows affected by each statement, e.g. 2 updated
                            // plus 1 inserted gives 3.
                            count += cmd.ExecuteNonQuery();
                        }
                    }
                    tx.Commit();
                    return count;
                }
                catch (SqlException)
                {
                    // Only SqlException is caught here, so other exceptions leave without this
                    // explicit rollback. A caught failure returns 0, the same value as statements
                    // that changed no rows.
                    tx.Rollback();
                    return 0;
                }
            }
        }

        /// <summary>
        /// 执行查询，返回第一行第一列（无结果或为 DBNull 时返回 null）
        /// </summary>
        public static object GetSingle(string SQLString, params SqlParameter[] cmdParms)
        {
            return ExecuteScalar(CommandType.Text, SQLString, cmdParms);
        }

        /// <summary>
        /// 执行命令，返回第一行第一列（无结果或为 DBNull 时返回 null）
        /// </summary>
        public static object ExecuteScalar(CommandType cmdType, string cmdText, params SqlParameter[] cmdParms)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand())
            {
                PrepareCommand(cmd, connection, cmdType, cmdText, cmdParms);
                object obj = cmd.ExecuteScalar();
                cmd.Parameters.Clear();
                // A missing first row (null) and a SQL NULL (DBNull.Value) both come back as null,
                // so callers test one value.
                if (Object.Equals(obj, null) || Object.Equals(obj, DBNull.Value))
                {
                    return null;
                }
                return obj;
            }
        }

        /// <summary>
        /// 执行查询，返回 SqlDataReader（关闭 reader 时同时关闭连接）
        /// </summary>
        public static SqlDataReader ExecuteReader(string strSQL)
        {
            // The connection is not in a using block because the returned reader must keep it
            // open; CommandBehavior.CloseConnection closes it when the caller closes the reader.
            SqlConnection connection = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand(strSQL, connection);
            try
            {
                connection.Open();
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // If opening or executing fails, no reader owns the connection, so it is closed
                // here before the exception is rethrown.
                connection.Close();
                throw;
            }
        }

        /// <summary>
        /// 执行查询，返回 DataSet
        /// </summary>
        public static DataSet Query(string SQLString, params SqlParameter[] cmdParms)
        {
            return dataSet(CommandType.Text, SQLString, cmdParms);
        }

        /// <summary>
        /// 执行查询，返回第一个 DataTable
        /// </summary>
        public static DataTable ExecuteQuery(string SQLString)
        {
            // Runs without parameters and returns the first table that Fill put in the "ds"
            // DataSet.
            return Query(SQLString).Tables[0];
        }

        /// <summary>
        /// 执行命令（SQL语句或存储过程），返回 DataSet
        /// </summary>
        public static DataSet dataSet(CommandType cmdType, string cmdText, params SqlParameter[] cmdParms)
        {
            return Fill(cmdType, cmdText, cmdParms, "ds");
        }

        /// <summary>
        /// 执行存储过程，结果放入名为 tableName 的表；输出参数在返回后可读
        /// </summary>
        public static DataSet RunProcedure(string storedProcName, IDataParameter[] parameters, string tableName)
        {
            // Output values are written into the caller's parameter objects, which still hold them
            // after Clear detaches them, so they can be read after return.
            return Fill(CommandType.StoredProcedure, storedProcName, parameters, tableName);
        }

        /// <summary>
        /// PrepareCommand has already opened the connection, so the adapter leaves it open and the
        /// using block closes it.
        /// </summary>
        private static DataSet Fill(CommandType cmdType, string cmdText, IDataParameter[] cmdParms, string tableName)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand())
            {
                PrepareCommand(cmd, connection, cmdType, cmdText, cmdParms);
                DataSet ds = new DataSet();
                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                {
                    da.Fill(ds, tableName);
                }
                cmd.Parameters.Clear();
                return ds;
            }
        }

        private static void PrepareCommand(SqlCommand cmd, SqlConnection conn, CommandType cmdType, string cmdText, IDataParameter[] cmdParms)
        {
            // Each caller passes a newly created connection, so it is opened here every time.
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }
            cmd.Connection = conn;
            cmd.CommandText = cmdText;
            cmd.CommandType = cmdType;
            // A null array means no parameters. Each entry is added unchanged and must be a
            // SqlParameter for SqlParameterCollection to accept it.
            if (cmdParms != null)
            {
                foreach (IDataParameter parameter in cmdParms)
                {
                    cmd.Parameters.Add(parameter);
                }
            }
        }
    }
}
