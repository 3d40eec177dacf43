/*
 * Reads and writes rows of the basic_units table through DbHelperSQL, converting them to and from
 * TelnoVik.Model.basic_units. Lookups, inserts, updates and deletes of single rows bind their
 * values as SqlParameters, while GetList and GetTable add caller-supplied filter text to the SQL
 * as it is. Exists matches rows on unit_id, whereas Update, Delete, DeleteList and GetModel match
 * on the integer ID. GetTable passes its query to QueryPagination, which runs the sp_yxpage stored
 * procedure and returns the total row count through an out parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TelnoVik.DBUtility;
using System.Data;
using System.Data.SqlClient;
using TelnoVik.Model;
using TelnoVik.IFramework;
namespace TelnoVik.Framework
{
	/// <summary>
	/// 数据访问类:basic_units
	/// </summary>
	public class basic_units:Ibasic_units
	{
		public basic_units()
		{}

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public bool Exists(string unit_id)
		{
			StringBuilder strSql=new StringBuilder();
			// Counts the rows with this unit_id, and the result of DbHelperSQL.Exists is returned
			// unchanged.
			strSql.Append("select count(1) from basic_units");
			strSql.Append(" where unit_id=@unit_id ");
			SqlParameter[] parameters = {
					new SqlParameter("@unit_id", SqlDbType.NVarChar,10)			};
			parameters[0].Value = unit_id;

			return DbHelperSQL.Exists(strSql.ToString(),parameters);
		}
		/// <summary>
		/// 增加一条数据
		/// </summary>
		public int Add(TelnoVik.Model.basic_units model)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("insert into basic_units(");
			strSql.Append("unit_id,unit_name,latest_time,latest_user_id,latest_dept_id,create_time,create_user_id)");
			strSql.Append(" values (");
			strSql.Append("@unit_id,@unit_name,@latest_time,@latest_user_id,@latest_dept_id,@create_time,@create_user_id)");
			// The trailing select @@IDENTITY makes the batch return the identity value generated
			// by this insert, and GetSingle reads that value as the single scalar result.
			strSql.Append(";select @@IDENTITY");
			SqlParameter[] parameters = {
					new SqlParameter("@unit_id", SqlDbType.NVarChar,10),
					new SqlParameter("@unit_name", SqlDbType.NVarChar,10),
					new SqlParameter("@latest_time", SqlDbType.SmallDateTime),
					new SqlParameter("@latest_user_id", SqlDbType.NVarChar,20),
					new SqlParameter("@latest_dept_id", SqlDbType.NVarChar,20),
					new SqlParameter("@create_time", SqlDbType.SmallDateTime),
					new SqlParameter("@create_user_id", SqlDbType.NVarChar,20)};
			parameters[0].Value = model.unit_id;
			parameters[1].Value = model.unit_name;
			parameters[2].Value = model.latest_time;
			parameters[3].Value = model.latest_user_id;
			parameters[4].Value = model.latest_dept_id;
			parameters[5].Value = model.create_time;
			parameters[6].Value = model.create_user_id;

			object obj = DbHelperSQL.GetSingle(strSql.ToString(),parameters);
			// If no scalar comes back, the method returns 0, so 0 means no new ID was obtained.
			// Otherwise the identity, which SQL Server returns as a numeric value, is converted to
			// int.
			if (obj == null)
			{
				return 0;
			}
			else
			{
				return Convert.ToInt32(obj);
			}
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public int Update(TelnoVik.Model.basic_units model)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("update basic_units set ");
			strSql.Append("unit_name=@unit_name,");
			strSql.Append("latest_time=@latest_time,");
			strSql.Append("latest_user_id=@latest_user_id,");
			strSql.Append("latest_dept_id=@latest_dept_id");
			// The row is matched by ID, not unit_id, and unit_id, create_time and create_user_id
			// are left unchanged. The return value is the affected row count, which is 0 when no
			// row has this ID.
			strSql.Append(" where ID=@ID");
			SqlParameter[] parameters = {
					new SqlParameter("@unit_name", SqlDbType.NVarChar,10),
					new SqlParameter("@latest_time", SqlDbType.SmallDateTime),
					new SqlParameter("@latest_user_id", SqlDbType.NVarChar,20),
					new SqlParameter("@latest_dept_id", SqlDbType.NVarChar,20),
					new SqlParameter("@ID", SqlDbType.Int,4),
					new SqlParameter("@unit_id", SqlDbType.NVarChar,10)};
			parameters[0].Value = model.unit_name;
			parameters[1].Value = model.latest_time;
			parameters[2].Value = model.latest_user_id;
			parameters[3].Value = model.latest_dept_id;
			parameters[4].Value = model.ID;
			parameters[5].Value = model.unit_id;

			int rows=DbHelperSQL.ExecuteSql(strSql.ToString(),parameters);
			return rows;//rows>0, true:有行受影响，修改成功; false: 无行受影响，修改失败
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(int ID)
		{
			
			StringBuilder strSql=new StringBuilder();
			strSql.Append("delete from basic_units ");
			strSql.Append(" where ID=@ID");
			SqlParameter[] parameters = {
					new SqlParameter("@ID", SqlDbType.Int,4)			};
			parameters[0].Value = ID;

			// The method returns true only when at least one row was deleted.
			int rows=DbHelperSQL.ExecuteSql(strSql.ToString(),parameters);
			if (rows > 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// 批量删除数据
		/// </summary>
		public bool DeleteList(string IDlist )
		{
			List<string> ids = new List<string>();
			// A null list is treated as empty text. That text splits into one empty item, which
			// fails to parse, so the method returns false without touching the database.
			foreach (string item in (IDlist ?? "").Split(','))
			{
				int id;
				// If any piece is not an integer after trimming, the whole batch stops before any
				// delete runs. For example, "3, 5,x" returns false.
				if (!int.TryParse(item.Trim(), out id))
				{
					return false;
				}
				// Each ID is rewritten from the parsed int, so " 3, 5" produces "where ID in
				// (3,5)".
				ids.Add(id.ToString());
			}
			StringBuilder strSql=new StringBuilder();
			strSql.Append("delete from basic_units ");
			strSql.Append(" where ID in ("+string.Join(",", ids) + ")  ");
			int rows=DbHelperSQL.ExecuteSql(strSql.ToString());
			if (rows > 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public TelnoVik.Model.basic_units GetModel(int ID)
		{
			
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select  top 1 ID,unit_id,unit_name,latest_time,latest_user_id,latest_dept_id,create_time,create_user_id from basic_units ");
			strSql.Append(" where ID=@ID");
			SqlParameter[] parameters = {
					new SqlParameter("@ID", SqlDbType.Int,4)			};
			parameters[0].Value = ID;

			TelnoVik.Model.basic_units model=new TelnoVik.Model.basic_units();
			DataSet ds=DbHelperSQL.Query(strSql.ToString(),parameters);
			// If no row matches, the method returns null. Otherwise a column is copied only when
			// its text is non-empty, so DBNull columns, whose ToString is empty, keep the model's
			// default values.
			if(ds.Tables[0].Rows.Count>0)
			{
				if(ds.Tables[0].Rows[0]["ID"]!=null && ds.Tables[0].Rows[0]["ID"].ToString()!="")
				{
					model.ID=int.Parse(ds.Tables[0].Rows[0]["ID"].ToString());
				}
				if(ds.Tables[0].Rows[0]["unit_id"]!=null && ds.Tables[0].Rows[0]["unit_id"].ToString()!="")
				{
					model.unit_id=ds.Tables[0].Rows[0]["unit_id"].ToString();
				}
				if(ds.Tables[0].Rows[0]["unit_name"]!=null && ds.Tables[0].Rows[0]["unit_name"].ToString()!="")
				{
					model.unit_name=ds.Tables[0].Rows[0]["unit_name"].ToString();
				}
				if(ds.Tables[0].Rows[0]["latest_time"]!=null && ds.Tables[0].Rows[0]["latest_time"].ToString()!="")
				{
					model.latest_time=DateTime.Parse(ds.Tables[0].Rows[0]["latest_time"].ToString());
				}
				if(ds.Tables[0].Rows[0]["latest_user_id"]!=null && ds.Tables[0].Rows[0]["latest_user_id"].ToString()!="")
				{
					model.latest_user_id=ds.Tables[0].Rows[0]["latest_user_id"].ToString();
				}
				if(ds.Tables[0].Rows[0]["latest_dept_id"]!=null && ds.Tables[0].Rows[0]["latest_dept_id"].ToString()!="")
				{
					model.latest_dept_id=ds.Tables[0].Rows[0]["latest_dept_id"].ToString();
				}
				if(ds.Tables[0].Rows[0]["create_time"]!=null && ds.Tables[0].Rows[0]["create_time"].ToString()!="")
				{
					model.create_time=DateTime.Parse(ds.Tables[0].Rows[0]["create_time"].ToString());
				}
				if(ds.Tables[0].Rows[0]["create_user_id"]!=null && ds.Tables[0].Rows[0]["create_user_id"].ToString()!="")
				{
					model.create_user_id=ds.Tables[0].Rows[0]["create_user_id"].ToString();
				}
				return model;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		public DataSet GetList(string strWhere)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select ID,unit_id,unit_name,latest_time,latest_user_id,latest_dept_id,create_time,create_user_id ");
			strSql.Append(" FROM basic_units ");
			// strWhere must not be null because Trim is called on it. Empty or blank text returns
			// every row, and any other text is appended after "where" as raw SQL.
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
			return DbHelperSQL.Query(strSql.ToString());
		}

		/// <summary>
		/// 分页获取数据列表
		/// </summary>
        public DataTable GetTable(string strWhere, int CurPage, int PageSize, out int RowCount)
        {
            DataTable dt;
            // strWhere follows "where 1=1 ", so a non-empty filter must begin with a connector,
            // for example "and unit_name like ...". An empty string lists all rows, and only five
            // columns are selected here, unlike GetList.
            string strSql = "select ID,unit_id,unit_name,latest_time,latest_user_id from basic_units where 1=1 " + strWhere;
            // The pages are ordered by the ID column.
            dt= QueryPagination(strSql, "ID", CurPage, PageSize, out RowCount);
            return dt;
        }
        /// <summary>
        /// 分页设计
        /// </summary>
        /// <param name="SQL">SQL字符串</param>
        /// <param name="OrderBy">排序语句</param>
        /// <param name="CurPage">当前页</param>
        /// <param name="PageSize">页大小</param>
        /// <param name="RowCount">总记录数</param>
        /// <returns>返回一个DataTable结构的数据集</returns>
        public DataTable QueryPagination(string SQL, string OrderBy, int CurPage, int PageSize, out int RowCount)
        {
            SqlParameter[] parameters ={
                  new SqlParameter("@SQL",SQL),
                  new SqlParameter("@OrderBy",OrderBy),
                  new SqlParameter("@CurPage",CurPage),
				  new SqlParameter("@PageRows",PageSize),
                  new SqlParameter("@TotalRecorder",SqlDbType.Int)
            };
            // @TotalRecorder is an output parameter whose value is available only after
            // RunProcedure returns, which is why RowCount is read after the call.
            parameters[4].Direction = ParameterDirection.Output;
            // The procedure receives the query text, the order column, the page number and the
            // page size, and its result table is named YXTable.
            DataSet ds = DbHelperSQL.RunProcedure("sp_yxpage", parameters, "YXTable");
            RowCount = Convert.ToInt32(parameters[4].Value.ToString());
            // The first table of the returned set holds the rows of the requested page.
            return ds.Tables[0];
        }
	}
}
