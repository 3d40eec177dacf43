/*
 * Reads and writes the basic_companyInfo table on SQL Server. Each method builds a parameterized
 * T-SQL statement in a StringBuilder, copies values between the SQL parameters or result columns
 * and a TelnoVik.Model.basic_companyInfo object, and passes execution to the static DbHelperSQL
 * helper, so the class holds no state between calls. Add inserts a row and returns its new
 * identity. Update and Update1 rewrite a row located by that integer ID, and Update1 leaves the
 * stored logo as it is. The two GetModel overloads read one row back into a model or return null.
 * Exists checks by company_id, and GetBuffer reads only the logo bytes of a row chosen by ID.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using TelnoVik.IFramework;
using TelnoVik.DBUtility;//Please add references
using TelnoVik.Common;
namespace TelnoVik.Framework
{
	/// <summary>
	/// 数据访问类:basic_companyInfo
	/// </summary>
	public class basic_companyInfo:Ibasic_companyInfo
	{
		/// <summary>
		/// The constructor sets nothing, because every method builds its own command and hands it
		/// to DbHelperSQL, so one instance can serve any number of calls in any order.
		/// </summary>
		public basic_companyInfo()
		{}
		#region  BasicMethod

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(string company_id)
        {
            // Counts the rows whose company_id equals the argument, so the count is 0 when none
            // match and can be higher when several do; DbHelperSQL.Exists receives that count and
            // produces the returned bool.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from basic_companyInfo");
            strSql.Append(" where company_id=@company_id ");
            // Size 20 is the same as the company_id parameter in Add and Update; SqlClient
            // truncates a longer input string to the parameter's Size before sending it, so a
            // 25-character id would be compared by its first 20 characters.
            SqlParameter[] parameters = {
					new SqlParameter("@company_id", SqlDbType.NVarChar,20)			};
            // SqlClient treats a parameter whose Value is a null reference as not supplied, and
            // the command then fails; only DBNull.Value sends SQL NULL, so callers pass a real
            // string here.
            parameters[0].Value = company_id;

            return DbHelperSQL.Exists(strSql.ToString(), parameters);
        }


        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int Add(TelnoVik.Model.basic_companyInfo model)
        {
            // Inserts all 28 data columns from the model in one batch; ID is not in the column
            // list, so the server assigns it as the identity value that the trailing select
            // returns.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into basic_companyInfo(");
            strSql.Append("company_id,company_name,short_name,waiwen_name,company_nature,tel1,tel2,tel3,tel4,fax,email,currency,logo,website,post,address,location,business_scope,legal_daibiao,legal_tel,charger,charger_tel,bank,bank_account,tax,remark,modify_time,create_time)");
            strSql.Append(" values (");
            strSql.Append("@company_id,@company_name,@short_name,@waiwen_name,@company_nature,@tel1,@tel2,@tel3,@tel4,@fax,@email,@currency,@logo,@website,@post,@address,@location,@business_scope,@legal_daibiao,@legal_tel,@charger,@charger_tel,@bank,@bank_account,@tax,@remark,@modify_time,@create_time)");
            // The second statement in the same batch returns the identity just made, so Add learns
            // the new ID without another round trip; @@IDENTITY is the last identity created
            // anywhere in the session, including by any trigger the insert fires.
            strSql.Append(";select @@IDENTITY");
            // Each SqlParameter is bound to the SQL text by name, so its place in this array need
            // not follow the column order, but the index used in the Value assignments below must
            // point at the parameter of the same name.
            SqlParameter[] parameters = {
					new SqlParameter("@company_id", SqlDbType.NVarChar,20),
					new SqlParameter("@company_name", SqlDbType.NVarChar,50),
					new SqlParameter("@short_name", SqlDbType.NVarChar,10),
					new SqlParameter("@waiwen_name", SqlDbType.NVarChar,50),
					new SqlParameter("@company_nature", SqlDbType.NVarChar,10),
					new SqlParameter("@tel1", SqlDbType.NVarChar,20),
					new SqlParameter("@tel2", SqlDbType.NVarChar,20),
					new SqlParameter("@tel3", SqlDbType.NVarChar,20),
					new SqlParameter("@tel4", SqlDbType.NVarChar,20),
					new SqlParameter("@fax", SqlDbType.NVarChar,20),
					new SqlParameter("@email", SqlDbType.NVarChar,20),
					new SqlParameter("@currency", SqlDbType.NVarChar,10),
					new SqlParameter("@logo", SqlDbType.Image),
					new SqlParameter("@website", SqlDbType.NVarChar,100),
					new SqlParameter("@post", SqlDbType.NVarChar,10),
					new SqlParameter("@address", SqlDbType.NVarChar,200),
					new SqlParameter("@location", SqlDbType.NVarChar,50),
					new SqlParameter("@business_scope", SqlDbType.NVarChar,200),
					new SqlParameter("@legal_daibiao", SqlDbType.NVarChar,20),
					new SqlParameter("@legal_tel", SqlDbType.NVarChar,20),
					new SqlParameter("@charger", SqlDbType.NVarChar,20),
					new SqlParameter("@charger_tel", SqlDbType.NVarChar,20),
					new SqlParameter("@bank", SqlDbType.NVarChar,50),
					new SqlParameter("@bank_account", SqlDbType.NVarChar,50),
					new SqlParameter("@tax", SqlDbType.NVarChar,50),
					new SqlParameter("@remark", SqlDbType.NVarChar,200),
					new SqlParameter("@modify_time", SqlDbType.DateTime),
					new SqlParameter("@create_time", SqlDbType.DateTime)};
            // Any string property of the model that is a null reference leaves its parameter
            // without a value, which SqlClient rejects as an unsupplied parameter, so every column
            // the model sends must hold a string, even an empty one, or DBNull.Value.
            parameters[0].Value = model.company_id;
            parameters[1].Value = model.company_name;
            parameters[2].Value = model.short_name;
            parameters[3].Value = model.waiwen_name;
            parameters[4].Value = model.company_nature;
            parameters[5].Value = model.tel1;
            parameters[6].Value = model.tel2;
            parameters[7].Value = model.tel3;
            parameters[8].Value = model.tel4;
            parameters[9].Value = model.fax;
            parameters[10].Value = model.email;
            parameters[11].Value = model.currency;
            // logo is sent as raw bytes through an Image-typed parameter with no size limit,
            // unlike the NVarChar parameters whose Size caps the text length.
            parameters[12].Value = model.logo;
            parameters[13].Value = model.website;
            parameters[14].Value = model.post;
            parameters[15].Value = model.address;
            parameters[16].Value = model.location;
            parameters[17].Value = model.business_scope;
            parameters[18].Value = model.legal_daibiao;
            parameters[19].Value = model.legal_tel;
            parameters[20].Value = model.charger;
            parameters[21].Value = model.charger_tel;
            parameters[22].Value = model.bank;
            parameters[23].Value = model.bank_account;
            parameters[24].Value = model.tax;
            parameters[25].Value = model.remark;
            // Both timestamps come from the model as set by the caller; Add does not stamp either
            // one itself, so the caller fills modify_time and create_time before the call.
            parameters[26].Value = model.modify_time;
            parameters[27].Value = model.create_time;

            // GetSingle runs the batch and yields the scalar from the trailing select, which is
            // the new identity.
            object obj = DbHelperSQL.GetSingle(strSql.ToString(), parameters);
            // A null result is turned into 0, so callers can read a return of 0 as no ID obtained.
            if (obj == null)
            {
                return 0;
            }
            else
            {
                // @@IDENTITY comes back as a numeric value, not an int, and Convert.ToInt32 turns
                // it into the int ID; for example a returned 15 becomes 15.
                return Convert.ToInt32(obj);
            }
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public int Update(TelnoVik.Model.basic_companyInfo model)
        {
            // Rewrites the name, contact, bank, tax, remark, logo and modify_time columns of the
            // row whose ID equals model.ID; company_id and create_time are not in the SET list, so
            // they keep the values already stored.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update basic_companyInfo set ");
            strSql.Append("company_name=@company_name,");
            strSql.Append("short_name=@short_name,");
            strSql.Append("waiwen_name=@waiwen_name,");
            strSql.Append("company_nature=@company_nature,");
            strSql.Append("tel1=@tel1,");
            strSql.Append("tel2=@tel2,");
            strSql.Append("tel3=@tel3,");
            strSql.Append("tel4=@tel4,");
            strSql.Append("fax=@fax,");
            strSql.Append("email=@email,");
            strSql.Append("currency=@currency,");
            strSql.Append("logo=@logo,");
            strSql.Append("website=@website,");
            strSql.Append("post=@post,");
            strSql.Append("address=@address,");
            strSql.Append("location=@location,");
            strSql.Append("business_scope=@business_scope,");
            strSql.Append("legal_daibiao=@legal_daibiao,");
            strSql.Append("legal_tel=@legal_tel,");
            strSql.Append("charger=@charger,");
            strSql.Append("charger_tel=@charger_tel,");
            strSql.Append("bank=@bank,");
            strSql.Append("bank_account=@bank_account,");
            strSql.Append("tax=@tax,");
            strSql.Append("remark=@remark,");
            strSql.Append("modify_time=@modify_time");
            // The row is found only by ID, so model.ID must hold a stored row's ID, such as one
            // returned by Add or read by GetModel; a model whose ID matches no row changes nothing
            // and the method returns 0.
            strSql.Append(" where ID=@ID");
            // Indices here start at company_name and do not line up with Add: @ID sits at 26 and
            // @company_id at 27, which the assignments below follow.
            SqlParameter[] parameters = {
					new SqlParameter("@company_name", SqlDbType.NVarChar,50),
					new SqlParameter("@short_name", SqlDbType.NVarChar,10),
					new SqlParameter("@waiwen_name", SqlDbType.NVarChar,50),
					new SqlParameter("@company_nature", SqlDbType.NVarChar,10),
					new SqlParameter("@tel1", SqlDbType.NVarChar,20),
					new SqlParameter("@tel2", SqlDbType.NVarChar,20),
					new SqlParameter("@tel3", SqlDbType.NVarChar,20),
					new SqlParameter("@tel4", SqlDbType.NVarChar,20),
					new SqlParameter("@fax", SqlDbType.NVarChar,20),
					new SqlParameter("@email", SqlDbType.NVarChar,20),
					new SqlParameter("@currency", SqlDbType.NVarChar,10),
					new SqlParameter("@logo", SqlDbType.Image),
					new SqlParameter("@website", SqlDbType.NVarChar,100),
					new SqlParameter("@post", SqlDbType.NVarChar,10),
					new SqlParameter("@address", SqlDbType.NVarChar,200),
					new SqlParameter("@location", SqlDbType.NVarChar,50),
					new SqlParameter("@business_scope", SqlDbType.NVarChar,200),
					new SqlParameter("@legal_daibiao", SqlDbType.NVarChar,20),
					new SqlParameter("@legal_tel", SqlDbType.NVarChar,20),
					new SqlParameter("@charger", SqlDbType.NVarChar,20),
					new SqlParameter("@charger_tel", SqlDbType.NVarChar,20),
					new SqlParameter("@bank", SqlDbType.NVarChar,50),
					new SqlParameter("@bank_account", SqlDbType.NVarChar,50),
					new SqlParameter("@tax", SqlDbType.NVarChar,50),
					new SqlParameter("@remark", SqlDbType.NVarChar,200),
					new SqlParameter("@modify_time", SqlDbType.DateTime),
					new SqlParameter("@ID", SqlDbType.Int,4),
					new SqlParameter("@company_id", SqlDbType.NVarChar,20)};
            parameters[0].Value = model.company_name;
            parameters[1].Value = model.short_name;
            parameters[2].Value = model.waiwen_name;
            parameters[3].Value = model.company_nature;
            parameters[4].Value = model.tel1;
            parameters[5].Value = model.tel2;
            parameters[6].Value = model.tel3;
            parameters[7].Value = model.tel4;
            parameters[8].Value = model.fax;
            parameters[9].Value = model.email;
            parameters[10].Value = model.currency;
            // logo is written every time, so the model's logo property replaces the stored image;
            // Update1 is the variant that leaves the column alone.
            parameters[11].Value = model.logo;
            parameters[12].Value = model.website;
            parameters[13].Value = model.post;
            parameters[14].Value = model.address;
            parameters[15].Value = model.location;
            parameters[16].Value = model.business_scope;
            parameters[17].Value = model.legal_daibiao;
            parameters[18].Value = model.legal_tel;
            parameters[19].Value = model.charger;
            parameters[20].Value = model.charger_tel;
            parameters[21].Value = model.bank;
            parameters[22].Value = model.bank_account;
            parameters[23].Value = model.tax;
            parameters[24].Value = model.remark;
            // modify_time is taken from the model, so the stored value changes only if the caller
            // updates the property before calling.
            parameters[25].Value = model.modify_time;
            parameters[26].Value = model.ID;
            parameters[27].Value = model.company_id;

            // Returns the number of rows the statement changed, which is 0 when no row has
            // model.ID.
            int rows = DbHelperSQL.ExecuteSql(strSql.ToString(), parameters);
            return rows;
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public int Update1(TelnoVik.Model.basic_companyInfo model)
        {
            // Builds the same statement as Update except that logo=@logo is missing from the SET
            // list, so the stored image stays as it is whatever the model's logo property holds.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update basic_companyInfo set ");
            strSql.Append("company_name=@company_name,");
            strSql.Append("short_name=@short_name,");
            strSql.Append("waiwen_name=@waiwen_name,");
            strSql.Append("company_nature=@company_nature,");
            strSql.Append("tel1=@tel1,");
            strSql.Append("tel2=@tel2,");
            strSql.Append("tel3=@tel3,");
            strSql.Append("tel4=@tel4,");
            strSql.Append("fax=@fax,");
            strSql.Append("email=@email,");
            strSql.Append("currency=@currency,");
            strSql.Append("website=@website,");
            strSql.Append("post=@post,");
            strSql.Append("address=@address,");
            strSql.Append("location=@location,");
            strSql.Append("business_scope=@business_scope,");
            strSql.Append("legal_daibiao=@legal_daibiao,");
            strSql.Append("legal_tel=@legal_tel,");
            strSql.Append("charger=@charger,");
            strSql.Append("charger_tel=@charger_tel,");
            strSql.Append("bank=@bank,");
            strSql.Append("bank_account=@bank_account,");
            strSql.Append("tax=@tax,");
            strSql.Append("remark=@remark,");
            strSql.Append("modify_time=@modify_time");
            // Like Update, the row is located only by ID, and a model whose ID matches no row
            // makes the method return 0.
            strSql.Append(" where ID=@ID");
            // With @logo removed, every parameter from @website onward is one index lower than in
            // Update: website is 11 here and 12 there, @ID is 25 and @company_id is 26.
            SqlParameter[] parameters = {
					new SqlParameter("@company_name", SqlDbType.NVarChar,50),
					new SqlParameter("@short_name", SqlDbType.NVarChar,10),
					new SqlParameter("@waiwen_name", SqlDbType.NVarChar,50),
					new SqlParameter("@company_nature", SqlDbType.NVarChar,10),
					new SqlParameter("@tel1", SqlDbType.NVarChar,20),
					new SqlParameter("@tel2", SqlDbType.NVarChar,20),
					new SqlParameter("@tel3", SqlDbType.NVarChar,20),
					new SqlParameter("@tel4", SqlDbType.NVarChar,20),
					new SqlParameter("@fax", SqlDbType.NVarChar,20),
					new SqlParameter("@email", SqlDbType.NVarChar,20),
					new SqlParameter("@currency", SqlDbType.NVarChar,10),
					
					new SqlParameter("@website", SqlDbType.NVarChar,100),
					new SqlParameter("@post", SqlDbType.NVarChar,10),
					new SqlParameter("@address", SqlDbType.NVarChar,200),
					new SqlParameter("@location", SqlDbType.NVarChar,50),
					new SqlParameter("@business_scope", SqlDbType.NVarChar,200),
					new SqlParameter("@legal_daibiao", SqlDbType.NVarChar,20),
					new SqlParameter("@legal_tel", SqlDbType.NVarChar,20),
					new SqlParameter("@charger", SqlDbType.NVarChar,20),
					new SqlParameter("@charger_tel", SqlDbType.NVarChar,20),
					new SqlParameter("@bank", SqlDbType.NVarChar,50),
					new SqlParameter("@bank_account", SqlDbType.NVarChar,50),
					new SqlParameter("@tax", SqlDbType.NVarChar,50),
					new SqlParameter("@remark", SqlDbType.NVarChar,200),
					new SqlParameter("@modify_time", SqlDbType.DateTime),
					new SqlParameter("@ID", SqlDbType.Int,4),
					new SqlParameter("@company_id", SqlDbType.NVarChar,20)};
            parameters[0].Value = model.company_name;
            parameters[1].Value = model.short_name;
            parameters[2].Value = model.waiwen_name;
            parameters[3].Value = model.company_nature;
            parameters[4].Value = model.tel1;
            parameters[5].Value = model.tel2;
            parameters[6].Value = model.tel3;
            parameters[7].Value = model.tel4;
            parameters[8].Value = model.fax;
            parameters[9].Value = model.email;
            parameters[10].Value = model.currency;
            
            // Index 11 is website in this method; copying an assignment line from Update without
            // lowering its index would put each value into the parameter of the previous column.
            parameters[11].Value = model.website;
            parameters[12].Value = model.post;
            parameters[13].Value = model.address;
            parameters[14].Value = model.location;
            parameters[15].Value = model.business_scope;
            parameters[16].Value = model.legal_daibiao;
            parameters[17].Value = model.legal_tel;
            parameters[18].Value = model.charger;
            parameters[19].Value = model.charger_tel;
            parameters[20].Value = model.bank;
            parameters[21].Value = model.bank_account;
            parameters[22].Value = model.tax;
            parameters[23].Value = model.remark;
            parameters[24].Value = model.modify_time;
            parameters[25].Value = model.ID;
            parameters[26].Value = model.company_id;

            // Returns the count of rows changed, the same way Update does.
            int rows = DbHelperSQL.ExecuteSql(strSql.ToString(), parameters);
            return rows;
        }
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public TelnoVik.Model.basic_companyInfo GetModel(int ID)
		{
			
			// Reads one row by ID and copies each column into a new model, skipping columns that
			// hold NULL or an empty string.
			StringBuilder strSql=new StringBuilder();
            // top 1 keeps the result to a single row even if more than one row shares the ID.
            strSql.Append("select  top 1 ID,company_id,company_name,short_name,waiwen_name,company_nature,tel1,tel2,tel3,tel4,fax,email,currency,logo,website,post,address,location,business_scope,legal_daibiao,legal_tel,charger,charger_tel,bank,bank_account,tax,remark,modify_time,create_time from basic_companyInfo ");
			strSql.Append(" where ID=@ID");
			SqlParameter[] parameters = {
					new SqlParameter("@ID", SqlDbType.Int,4)			};
			parameters[0].Value = ID;

			// The model is created before the query so that each column can be copied in only when
			// it has data; a skipped column leaves the model's property at the value the new model
			// starts with.
			TelnoVik.Model.basic_companyInfo model=new TelnoVik.Model.basic_companyInfo();
            DataSet ds = DbHelperSQL.Query(strSql.ToString(), parameters);
			// When no row has the ID the method returns null instead of an empty model, so callers
			// check for null before use.
			if(ds.Tables[0].Rows.Count>0)
			{
				// DataRow's indexer returns DBNull.Value, not a null reference, for a SQL NULL,
				// and DBNull.Value.ToString() is the empty string, so it is the != "" test that
				// skips NULL columns; an empty-string column is skipped in the same way.
				if(ds.Tables[0].Rows[0]["ID"]!=null && ds.Tables[0].Rows[0]["ID"].ToString()!="")
				{
					// The ID is read back through its text form, so int.Parse receives the digits
					// the column prints, for example "42" becomes 42.
					model.ID=int.Parse(ds.Tables[0].Rows[0]["ID"].ToString());
				}
				if(ds.Tables[0].Rows[0]["company_id"]!=null && ds.Tables[0].Rows[0]["company_id"].ToString()!="")
				{
					model.company_id=ds.Tables[0].Rows[0]["company_id"].ToString();
				}
				if(ds.Tables[0].Rows[0]["company_name"]!=null && ds.Tables[0].Rows[0]["company_name"].ToString()!="")
				{
					model.company_name=ds.Tables[0].Rows[0]["company_name"].ToString();
				}
				if(ds.Tables[0].Rows[0]["short_name"]!=null && ds.Tables[0].Rows[0]["short_name"].ToString()!="")
				{
					model.short_name=ds.Tables[0].Rows[0]["short_name"].ToString();
				}
				if(ds.Tables[0].Rows[0]["waiwen_name"]!=null && ds.Tables[0].Rows[0]["waiwen_name"].ToString()!="")
				{
					model.waiwen_name=ds.Tables[0].Rows[0]["waiwen_name"].ToString();
				}
				if(ds.Tables[0].Rows[0]["company_nature"]!=null && ds.Tables[0].Rows[0]["company_nature"].ToString()!="")
				{
					model.company_nature=ds.Tables[0].Rows[0]["company_nature"].ToString();
				}
				if(ds.Tables[0].Rows[0]["tel1"]!=null && ds.Tables[0].Rows[0]["tel1"].ToString()!="")
				{
					model.tel1=ds.Tables[0].Rows[0]["tel1"].ToString();
				}
				if(ds.Tables[0].Rows[0]["tel2"]!=null && ds.Tables[0].Rows[0]["tel2"].ToString()!="")
				{
					model.tel2=ds.Tables[0].Rows[0]["tel2"].ToString();
				}
				if(ds.Tables[0].Rows[0]["tel3"]!=null && ds.Tables[0].Rows[0]["tel3"].ToString()!="")
				{
					model.tel3=ds.Tables[0].Rows[0]["tel3"].ToString();
				}
				if(ds.Tables[0].Rows[0]["tel4"]!=null && ds.Tables[0].Rows[0]["tel4"].ToString()!="")
				{
					model.tel4=ds.Tables[0].Rows[0]["tel4"].ToString();
				}
				if(ds.Tables[0].Rows[0]["fax"]!=null && ds.Tables[0].Rows[0]["fax"].ToString()!="")
				{
					model.fax=ds.Tables[0].Rows[0]["fax"].ToString();
				}
				if(ds.Tables[0].Rows[0]["email"]!=null && ds.Tables[0].Rows[0]["email"].ToString()!="")
				{
					model.email=ds.Tables[0].Rows[0]["email"].ToString();
				}
				if(ds.Tables[0].Rows[0]["currency"]!=null && ds.Tables[0].Rows[0]["currency"].ToString()!="")
				{
					model.currency=ds.Tables[0].Rows[0]["currency"].ToString();
				}
				// For logo the ToString test only screens out NULL, because a byte array prints as
				// its type name, never as an empty string.
				if(ds.Tables[0].Rows[0]["logo"]!=null && ds.Tables[0].Rows[0]["logo"].ToString()!="")
				{
					// The image column arrives from SqlClient as a byte array, so it is cast
					// directly with no text round trip.
					model.logo=(byte[])ds.Tables[0].Rows[0]["logo"];
				}
				if(ds.Tables[0].Rows[0]["website"]!=null && ds.Tables[0].Rows[0]["website"].ToString()!="")
				{
					model.website=ds.Tables[0].Rows[0]["website"].ToString();
				}
				if(ds.Tables[0].Rows[0]["post"]!=null && ds.Tables[0].Rows[0]["post"].ToString()!="")
				{
					model.post=ds.Tables[0].Rows[0]["post"].ToString();
				}
				if(ds.Tables[0].Rows[0]["address"]!=null && ds.Tables[0].Rows[0]["address"].ToString()!="")
				{
					model.address=ds.Tables[0].Rows[0]["address"].ToString();
				}
				if(ds.Tables[0].Rows[0]["location"]!=null && ds.Tables[0].Rows[0]["location"].ToString()!="")
				{
					model.location=ds.Tables[0].Rows[0]["location"].ToString();
				}
				if(ds.Tables[0].Rows[0]["business_scope"]!=null && ds.Tables[0].Rows[0]["business_scope"].ToString()!="")
				{
					model.business_scope=ds.Tables[0].Rows[0]["business_scope"].ToString();
				}
				if(ds.Tables[0].Rows[0]["legal_daibiao"]!=null && ds.Tables[0].Rows[0]["legal_daibiao"].ToString()!="")
				{
					model.legal_daibiao=ds.Tables[0].Rows[0]["legal_daibiao"].ToString();
				}
				if(ds.Tables[0].Rows[0]["legal_tel"]!=null && ds.Tables[0].Rows[0]["legal_tel"].ToString()!="")
				{
					model.legal_tel=ds.Tables[0].Rows[0]["legal_tel"].ToString();
				}
				if(ds.Tables[0].Rows[0]["charger"]!=null && ds.Tables[0].Rows[0]["charger"].ToString()!="")
				{
					model.charger=ds.Tables[0].Rows[0]["charger"].ToString();
				}
				if(ds.Tables[0].Rows[0]["charger_tel"]!=null && ds.Tables[0].Rows[0]["charger_tel"].ToString()!="")
				{
					model.charger_tel=ds.Tables[0].Rows[0]["charger_tel"].ToString();
				}
				if(ds.Tables[0].Rows[0]["bank"]!=null && ds.Tables[0].Rows[0]["bank"].ToString()!="")
				{
					model.bank=ds.Tables[0].Rows[0]["bank"].ToString();
				}
				if(ds.Tables[0].Rows[0]["bank_account"]!=null && ds.Tables[0].Rows[0]["bank_account"].ToString()!="")
				{
					model.bank_account=ds.Tables[0].Rows[0]["bank_account"].ToString();
				}
				if(ds.Tables[0].Rows[0]["tax"]!=null && ds.Tables[0].Rows[0]["tax"].ToString()!="")
				{
					model.tax=ds.Tables[0].Rows[0]["tax"].ToString();
				}
				if(ds.Tables[0].Rows[0]["remark"]!=null && ds.Tables[0].Rows[0]["remark"].ToString()!="")
				{
					model.remark=ds.Tables[0].Rows[0]["remark"].ToString();
				}
				if(ds.Tables[0].Rows[0]["modify_time"]!=null && ds.Tables[0].Rows[0]["modify_time"].ToString()!="")
				{
					// The datetime goes to text in the current culture and is parsed back in the
					// same culture; DateTime.ToString() with no format drops sub-second digits, so
					// 10:15:30.250 comes back as 10:15:30.
					model.modify_time=DateTime.Parse(ds.Tables[0].Rows[0]["modify_time"].ToString());
				}
				if(ds.Tables[0].Rows[0]["create_time"]!=null && ds.Tables[0].Rows[0]["create_time"].ToString()!="")
				{
					model.create_time=DateTime.Parse(ds.Tables[0].Rows[0]["create_time"].ToString());
				}
				// Returns the filled model. Every property is either copied from a non-empty
				// column or left at the model's starting value.
				return model;
			}
			else
			{
             return null;
			}
		}

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public TelnoVik.Model.basic_companyInfo GetModel()
        {

            // Uses the same column list as GetModel(int) but has no WHERE clause, so the model
            // comes from whatever single row the server returns first; with no ORDER BY, the query
            // does not fix which row that is when the table holds several.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  top 1 ID,company_id,company_name,short_name,waiwen_name,company_nature,tel1,tel2,tel3,tel4,fax,email,currency,logo,website,post,address,location,business_scope,legal_daibiao,legal_tel,charger,charger_tel,bank,bank_account,tax,remark,modify_time,create_time from basic_companyInfo ");
            TelnoVik.Model.basic_companyInfo model = new TelnoVik.Model.basic_companyInfo();
            // Runs the select without parameters through the Query overload that takes only the
            // SQL text.
            DataSet ds = DbHelperSQL.Query(strSql.ToString());
            // An empty table yields null, the same as a missing ID in GetModel(int).
            if (ds.Tables[0].Rows.Count > 0)
            {
                // Each column below is copied under the same rule as in GetModel(int): DBNull and
                // empty text are skipped and leave the model's starting value.
                if (ds.Tables[0].Rows[0]["ID"] != null && ds.Tables[0].Rows[0]["ID"].ToString() != "")
                {
                    model.ID = int.Parse(ds.Tables[0].Rows[0]["ID"].ToString());
                }
                if (ds.Tables[0].Rows[0]["company_id"] != null && ds.Tables[0].Rows[0]["company_id"].ToString() != "")
                {
                    model.company_id = ds.Tables[0].Rows[0]["company_id"].ToString();
                }
                if (ds.Tables[0].Rows[0]["company_name"] != null && ds.Tables[0].Rows[0]["company_name"].ToString() != "")
                {
                    model.company_name = ds.Tables[0].Rows[0]["company_name"].ToString();
                }
                if (ds.Tables[0].Rows[0]["short_name"] != null && ds.Tables[0].Rows[0]["short_name"].ToString() != "")
                {
                    model.short_name = ds.Tables[0].Rows[0]["short_name"].ToString();
                }
                if (ds.Tables[0].Rows[0]["waiwen_name"] != null && ds.Tables[0].Rows[0]["waiwen_name"].ToString() != "")
                {
                    model.waiwen_name = ds.Tables[0].Rows[0]["waiwen_name"].ToString();
                }
                if (ds.Tables[0].Rows[0]["company_nature"] != null && ds.Tables[0].Rows[0]["company_nature"].ToString() != "")
                {
                    model.company_nature = ds.Tables[0].Rows[0]["company_nature"].ToString();
                }
                if (ds.Tables[0].Rows[0]["tel1"] != null && ds.Tables[0].Rows[0]["tel1"].ToString() != "")
                {
                    model.tel1 = ds.Tables[0].Rows[0]["tel1"].ToString();
                }
                if (ds.Tables[0].Rows[0]["tel2"] != null && ds.Tables[0].Rows[0]["tel2"].ToString() != "")
                {
                    model.tel2 = ds.Tables[0].Rows[0]["tel2"].ToString();
                }
                if (ds.Tables[0].Rows[0]["tel3"] != null && ds.Tables[0].Rows[0]["tel3"].ToString() != "")
                {
                    model.tel3 = ds.Tables[0].Rows[0]["tel3"].ToString();
                }
                if (ds.Tables[0].Rows[0]["tel4"] != null && ds.Tables[0].Rows[0]["tel4"].ToString() != "")
                {
                    model.tel4 = ds.Tables[0].Rows[0]["tel4"].ToString();
                }
                if (ds.Tables[0].Rows[0]["fax"] != null && ds.Tables[0].Rows[0]["fax"].ToString() != "")
                {
                    model.fax = ds.Tables[0].Rows[0]["fax"].ToString();
                }
                if (ds.Tables[0].Rows[0]["email"] != null && ds.Tables[0].Rows[0]["email"].ToString() != "")
                {
                    model.email = ds.Tables[0].Rows[0]["email"].ToString();
                }
                if (ds.Tables[0].Rows[0]["currency"] != null && ds.Tables[0].Rows[0]["currency"].ToString() != "")
                {
                    model.currency = ds.Tables[0].Rows[0]["currency"].ToString();
                }
                if (ds.Tables[0].Rows[0]["logo"] != null && ds.Tables[0].Rows[0]["logo"].ToString() != "")
                {
                    // The byte array is cast directly, as in GetModel(int), after the ToString
                    // test has screened out only NULL.
                    model.logo = (byte[])ds.Tables[0].Rows[0]["logo"];
                }
                if (ds.Tables[0].Rows[0]["website"] != null && ds.Tables[0].Rows[0]["website"].ToString() != "")
                {
                    model.website = ds.Tables[0].Rows[0]["website"].ToString();
                }
                if (ds.Tables[0].Rows[0]["post"] != null && ds.Tables[0].Rows[0]["post"].ToString() != "")
                {
                    model.post = ds.Tables[0].Rows[0]["post"].ToString();
                }
                if (ds.Tables[0].Rows[0]["address"] != null && ds.Tables[0].Rows[0]["address"].ToString() != "")
                {
                    model.address = ds.Tables[0].Rows[0]["address"].ToString();
                }
                if (ds.Tables[0].Rows[0]["location"] != null && ds.Tables[0].Rows[0]["location"].ToString() != "")
                {
                    model.location = ds.Tables[0].Rows[0]["location"].ToString();
                }
                if (ds.Tables[0].Rows[0]["business_scope"] != null && ds.Tables[0].Rows[0]["business_scope"].ToString() != "")
                {
                    model.business_scope = ds.Tables[0].Rows[0]["business_scope"].ToString();
                }
                if (ds.Tables[0].Rows[0]["legal_daibiao"] != null && ds.Tables[0].Rows[0]["legal_daibiao"].ToString() != "")
                {
                    model.legal_daibiao = ds.Tables[0].Rows[0]["legal_daibiao"].ToString();
                }
                if (ds.Tables[0].Rows[0]["legal_tel"] != null && ds.Tables[0].Rows[0]["legal_tel"].ToString() != "")
                {
                    model.legal_tel = ds.Tables[0].Rows[0]["legal_tel"].ToString();
                }
                if (ds.Tables[0].Rows[0]["charger"] != null && ds.Tables[0].Rows[0]["charger"].ToString() != "")
                {
                    model.charger = ds.Tables[0].Rows[0]["charger"].ToString();
                }
                if (ds.Tables[0].Rows[0]["charger_tel"] != null && ds.Tables[0].Rows[0]["charger_tel"].ToString() != "")
                {
                    model.charger_tel = ds.Tables[0].Rows[0]["charger_tel"].ToString();
                }
                if (ds.Tables[0].Rows[0]["bank"] != null && ds.Tables[0].Rows[0]["bank"].ToString() != "")
                {
                    model.bank = ds.Tables[0].Rows[0]["bank"].ToString();
                }
                if (ds.Tables[0].Rows[0]["bank_account"] != null && ds.Tables[0].Rows[0]["bank_account"].ToString() != "")
                {
                    model.bank_account = ds.Tables[0].Rows[0]["bank_account"].ToString();
                }
                if (ds.Tables[0].Rows[0]["tax"] != null && ds.Tables[0].Rows[0]["tax"].ToString() != "")
                {
                    model.tax = ds.Tables[0].Rows[0]["tax"].ToString();
                }
                if (ds.Tables[0].Rows[0]["remark"] != null && ds.Tables[0].Rows[0]["remark"].ToString() != "")
                {
                    model.remark = ds.Tables[0].Rows[0]["remark"].ToString();
                }
                if (ds.Tables[0].Rows[0]["modify_time"] != null && ds.Tables[0].Rows[0]["modify_time"].ToString() != "")
                {
                    // The same text round trip as in GetModel(int) applies here, so sub-second
                    // parts of modify_time and create_time are not kept.
                    model.modify_time = DateTime.Parse(ds.Tables[0].Rows[0]["modify_time"].ToString());
                }
                if (ds.Tables[0].Rows[0]["create_time"] != null && ds.Tables[0].Rows[0]["create_time"].ToString() != "")
                {
                    model.create_time = DateTime.Parse(ds.Tables[0].Rows[0]["create_time"].ToString());
                }
                // Returns the model built from the single row the query produced.
                return model;
            }
            else
            {
                return null;
            }
        }
		#endregion  BasicMethod
		#region  ExtensionMethod
        /// <summary>
        /// 获得BLOB字节
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public byte[] GetBuffer(int ID)
        {
            // buffer stays null unless the query yields an object, so a null return covers the
            // case where the helper gives back nothing.
            byte[] buffer = null;
            StringBuilder strSql = new StringBuilder();
            // Selects only the logo column, so the image bytes can be read without pulling the
            // other 28 columns of the row.
            strSql.Append("select  top 1 logo from basic_companyInfo ");
            // ID is an int, so the appended text is only digits with an optional minus sign; for
            // example ID 7 produces where ID=7.
            strSql.Append(" where ID=" + ID);
            // The statement is run as plain text with no parameters through ExecuteScalar, which
            // yields the first column of the first row.
            Object obj = DbHelperSQL.ExecuteScalar(CommandType.Text, strSql.ToString());
            // Object.Equals(obj, null) is true only for a null reference, so this branch runs
            // whenever the helper yields any object at all.
            if (!Object.Equals(obj, null))
            {
                // The cast expects the byte array that SqlClient returns for an image column; the
                // result is the stored logo bytes as they are.
                buffer = (byte[])obj;
            }
            return buffer;
        }
		#endregion  ExtensionMethod
	}
}
