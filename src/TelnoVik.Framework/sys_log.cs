/*
 * Reads pages of rows from the sys_log table through the sp_yxpage stored procedure. GetTable
 * builds a SELECT with a caller-supplied filter and hands it to QueryPagination. QueryPagination
 * passes the SQL text, sort column and page numbers to the procedure and reads the total row count
 * back from an output parameter.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using TelnoVik.Common;


namespace TelnoVik.Framework
{
    /// <summary>
    ///sys_log 的摘要说明
    /// </summary>
    public class sys_log : TelnoVik.IFramework.Isys_log
    {
        public sys_log()
        {
        }

        public DataTable GetTable(string strWhere, int CurPage, int PageSize, out int RowCount)
        {
            DataTable dt;
            // The filter is appended after "where 1=1 ", so it must be empty or start with " and
            // ", as the conditions built by sShareGrade do.
            string sqlTxt = @"select ID,event_type,rtrim(event_exp) event_exp,event_value,latest_time,latest_user_name,latest_dept_name,role_name,event_ip from sys_log where 1=1 "
                + strWhere;
            dt = QueryPagination(sqlTxt, "ID", CurPage, PageSize, out RowCount);
            return dt;
        }

        public DataTable QueryPagination(string SQL, string OrderBy, int CurPage, int PageSize, out int RowCount)
        {
            SqlParameter[] myParameters = {new SqlParameter("@SQL",SQL),
	                                         new SqlParameter("@OrderBy",OrderBy),
                                                 new SqlParameter("@CurPage",CurPage),
                                                 new SqlParameter("@PageRows",PageSize),                 
	                                          new SqlParameter("@TotalRecorder",SqlDbType.Int)};
            // The fifth parameter is output only; after the call it holds the total count of
            // matching rows, not only the rows on this page.
            myParameters[4].Direction = ParameterDirection.Output;
            DataSet ds = TelnoVik.DBUtility.DbHelperSQL.RunProcedure(
                     "sp_yxpage", myParameters, "YXTable");
            RowCount = Convert.ToInt32(myParameters[4].Value.ToString());
            // Only the first table of the procedure's result is returned.
            return ds.Tables[0];
        }      
    }
}
