/*
 * Reads and writes the sys_role_permission table, which links a role to a menu with an
 * operate-grade string of digit codes and a share level. Every statement is built by string
 * concatenation, with values passed through SqlQuote, and sent through DbHelperSQL. operate_grade
 * feeds the page toolbar checks. getTreeStr and getAssignMenu produce the menu tree script and the
 * comma list that savePermission takes back. savePermission rebuilds a role's rows in one
 * transaction and keeps the grades of menus that stay assigned. bind_RolePermission renders the
 * role's menus as nested HTML table rows with operation checkboxes and share radios.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using TelnoVik.DBUtility;
using System.Web;
using System.Xml;
using System.Security;
using System.Web.UI;
using System.Web.SessionState;
using TelnoVik.Common;

namespace TelnoVik.Framework
{
    /// <summary>
    /// 数据访问类:sys_role_permission
    /// </summary>
    public class sys_role_permission
    {
        public sys_role_permission()
        { }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        internal static string SqlQuote(string value)
        {
            // Doubling single quotes lets a value sit inside a '...' SQL literal; for example,
            // O'Neil becomes O''Neil. A null stays null, and concatenating it between quotes
            // yields the empty literal ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Calls the sp_yxpage paging procedure as a command of type StoredProcedure; the caller
        /// must supply the procedure's full parameter set.
        /// </summary>
        public void GetDataset(SqlParameter[] param, out DataSet dataSet)
        {
            DataSet ds = DbHelperSQL.dataSet(CommandType.StoredProcedure, "sp_yxpage", param);
            dataSet = ds;
        }

        public int GetRecordcount(Page page, string sql)
        {
            int totalCount = 0;
            // The cache key joins the type name, "totalRecord" and the SQL text. A count for a
            // given query is computed once and then served from the page cache, so it does not
            // change when rows are added while the entry lives.
            object obj = page.Cache[this.GetType() + "totalRecord" + sql];
            if (obj == null)
            {
                // The cast requires the scalar to be a boxed int, as a COUNT query returns.
                totalCount = (int)DbHelperSQL.ExecuteScalar(CommandType.Text, sql);
                page.Cache[this.GetType() + "totalRecord" + sql] = totalCount;
            }
            else
            {
                totalCount = (int)obj;
            }
            return totalCount;
        }


        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<TelnoVik.Model.sys_role_permission> GetModelList(string strWhere)
        {
            DataSet ds = GetList(strWhere);
            return DataTableToList(ds.Tables[0]);
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataSet GetList(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ID,role_id,menu_id,operate_grade,share_grade,latest_time,latest_user_id,latest_dept_id,create_time,create_user_id ");
            strSql.Append(" FROM sys_role_permission ");
            // Unlike sys_log.GetTable, the filter here follows a bare " where ", so it must not
            // start with "and"; a blank filter returns every row.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            return DbHelperSQL.Query(strSql.ToString());
        }
        /// <summary>
        /// 获得数据列表TelnoVik.Model.sys_role_permission
        /// </summary>
        public List<TelnoVik.Model.sys_role_permission> DataTableToList(DataTable dt)
        {
            List<TelnoVik.Model.sys_role_permission> modelList = new List<TelnoVik.Model.sys_role_permission>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                TelnoVik.Model.sys_role_permission model;
                for (int n = 0; n < rowsCount; n++)
                {
                    model = new TelnoVik.Model.sys_role_permission();
                    // ID and the two date columns are set only when their text is non-empty, so
                    // null database values leave the model defaults in place.
                    if (dt.Rows[n]["ID"].ToString() != "")
                    {
                        model.ID = int.Parse(dt.Rows[n]["ID"].ToString());
                    }
                    model.role_id = dt.Rows[n]["role_id"].ToString();
                    model.menu_id = dt.Rows[n]["menu_id"].ToString();
                    model.operate_grade = dt.Rows[n]["operate_grade"].ToString();
                    // share_grade is parsed without that check, so a null or non-numeric value
                    // makes int.Parse throw and stops the whole conversion.
                    model.share_grade = int.Parse(dt.Rows[n]["share_grade"].ToString());
                    if (dt.Rows[n]["latest_time"].ToString() != "")
                    {
                        model.latest_time = DateTime.Parse(dt.Rows[n]["latest_time"].ToString());
                    }
                    model.latest_user_id = dt.Rows[n]["latest_user_id"].ToString();
                    model.latest_dept_id = dt.Rows[n]["latest_dept_id"].ToString();
                    if (dt.Rows[n]["create_time"].ToString() != "")
                    {
                        model.create_time = DateTime.Parse(dt.Rows[n]["create_time"].ToString());
                    }
                    model.create_user_id = dt.Rows[n]["create_user_id"].ToString();

                    modelList.Add(model);
                }
            }
            return modelList;
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int Add(TelnoVik.Model.sys_role_permission model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into sys_role_permission(");
            // Only role_id and menu_id are written; grades, audit fields and times take whatever
            // the table supplies.
            strSql.Append("role_id,menu_id");
            strSql.Append(")");
            strSql.Append(" values (");
            strSql.Append("'" + SqlQuote(model.role_id) + "',");
            strSql.Append("'" + SqlQuote(model.menu_id) + "'");
            strSql.Append(")");
            // The trailing select @@IDENTITY returns the new row's identity value in the same
            // batch; if nothing comes back, the method returns 0.
            strSql.Append(";select @@IDENTITY");
            object obj = DbHelperSQL.GetSingle(strSql.ToString());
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
        /// 根据所选菜单删除
        /// </summary>
        public void DeleteMenu_id(string role_id, string menu_id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete sys_role_permission ");
            strSql.Append(" where role_id='" + SqlQuote(role_id) + "' and menu_id='" + SqlQuote(menu_id) + "'");
            DbHelperSQL.ExecuteSql(strSql.ToString());
        }

        public string operate_grade(string role_id, string menu_id, out int iShareDegree)
        {
            string value = String.Empty;
            int iShareDeg = 0;
            string strSql = "SELECT operate_grade,share_grade FROM sys_role_permission WHERE role_id='" + SqlQuote(role_id) + "' AND menu_id='" + SqlQuote(menu_id) + "'";

            SqlDataReader reader = DbHelperSQL.ExecuteReader(strSql);
            // Only the first matching row is read. If no row exists, the method returns an empty
            // string and share level 0, which makes toolbarButton disable every coded button.
            if (reader.Read())
            {
                value = reader[0].ToString();
                iShareDeg = int.Parse(reader[1].ToString());
            }
            iShareDegree = iShareDeg;
            if (!reader.IsClosed) reader.Close();
            return value;
        }
        /// <summary>
        /// 得到菜单特定权限
        /// </summary>
        public DataSet role_permission_menu(string role_id)
        {
            // Only menus whose enabled column is 0 are joined, in sort_id order, and a null
            // menu_pid comes back as an empty string.
            string sql = "SELECT role_id,isnull(menu_pid,'') menu_pid,sys_role_permission.menu_id,menu_name,operate_grade,share_grade FROM sys_role_permission INNER JOIN sys_menu ON sys_menu.menu_id=sys_role_permission.menu_id WHERE enabled=0 and role_id='" + SqlQuote(role_id) + "' order by sort_id";
            DataSet ds = DbHelperSQL.dataSet(CommandType.Text, sql);
            return ds;
        }
        /// <summary>
        /// 权限设置
        /// </summary>
        public int role_permission_set(List<string> sqlList)
        {
            string roleid = System.Web.HttpContext.Current.Request.Form["chkOpr0101"];
            int rows = 0;
            // All statements in the list run through ExecuteSqlTran as one transaction, and its
            // return value is passed back unchanged.
            rows = DbHelperSQL.ExecuteSqlTran(sqlList);
            return rows;
        }
        /// <summary>
        /// 角色删除
        /// </summary>
        public bool role_permission_remove(string roleid)
        {
            string deleteSql = "delete from sys_role_permission where role_id='" + SqlQuote(roleid) + "'";
            int rows = DbHelperSQL.ExecuteSql(deleteSql);
            // The result is true only when at least one row was deleted, so a role with no
            // permission rows also yields false.
            if (rows > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 查询所有角色ID和名称
        /// </summary>
        public DataSet get_roleInfo()
        {
            string sql = "select ID,role_id,role_name,role_exp from sys_role order by ID desc";
            DataSet ds = DbHelperSQL.Query(sql);
            return ds;
        }
        /// <summary>
        /// 得到角色组合(仅编号+名称)
        /// </summary>
        public DataTable GetRole()
        {
            DataTable dt;
            // role_name is replaced by the role id, a full-width colon and the name, for example
            // R01：Admin, for use as a display text.
            string sql = @"select role_id,role_name=role_id+'：'+role_name  from sys_role order by ID desc";
            dt = DbHelperSQL.ExecuteQuery(sql);
            return dt;
        }
        /// <summary>
        /// 取得菜单权限树
        /// </summary>
        public StringBuilder getTreeStr()
        {
            StringBuilder treeStr = new StringBuilder();
            string sql = "select isnull(menu_pid,0) menu_pid,menu_id,menu_name from sys_menu where enabled=0 order by sort_id";
            SqlDataReader reader = DbHelperSQL.ExecuteReader(sql);
            while (reader.Read())
            {
                // Each enabled menu gives one script line keyed parent_id. For example, a
                // top-level menu 0101 named X, whose null parent becomes 0, gives
                // tree.N["0_0101"]="ctrl:sel;checked:0;T:X;" with every node unchecked.
                treeStr.Append("tree.N[\"" + reader["menu_pid"].ToString() + "_" + reader["menu_id"].ToString() + "\"]=\"ctrl:sel;checked:0;T:" + reader["menu_name"].ToString() + ";\"\r\n");
            }
            reader.Close();
            return treeStr;
        }
        /// <summary>
        /// 保存菜单权限
        /// </summary>
        public int savePermission(TelnoVik.Model.userinfo user, string roleid, StringBuilder sbMenuId)
        {
            List<string> sqlList = new List<string>();
            string[] menuIdArray = new string[] { };
            // Menu ids are split on commas, the format getAssignMenu produces. An empty builder
            // splits into one empty string, so one row with an empty menu_id is inserted.
            menuIdArray = sbMenuId.ToString().Split(',');
            // The current grades are first copied to the temp table, because the following delete
            // would otherwise lose them before the new rows exist.
            string sql_temp = "insert into sys_role_permission_temp(role_id,menu_id,operate_grade,share_grade) select role_id,menu_id,operate_grade,share_grade from sys_role_permission where role_id='" + SqlQuote(roleid) + "'";
            sqlList.Add(sql_temp);
            string sql_delete = "delete from sys_role_permission where role_id='" + SqlQuote(roleid) + "'";
            sqlList.Add(sql_delete);
            foreach (string menu_id in menuIdArray)
            {
                string latest_date = DateTime.Now.ToShortDateString();
                // latest_time is the current time plus two seconds, written as text in the
                // server's culture format, the same for every row in the loop apart from clock
                // drift.
                string latest_time = DateTime.Now.AddSeconds(2).ToString();
                string sql_insert = "insert into sys_role_permission(role_id,menu_id,latest_date,latest_time,latest_user_id,latest_dept_id,create_user_id)";
                sql_insert += " values('" + SqlQuote(roleid) + "','" + SqlQuote(menu_id) + "','" + latest_date + "','" + latest_time + "','" + SqlQuote(user.user_id) + "','" + SqlQuote(user.dept_id) + "','" + SqlQuote(user.user_id) + "')";
                sqlList.Add(sql_insert);
            }
            // After the fresh inserts, menus that were already assigned get their operate_grade
            // and share_grade back from the temp copy. Newly added menus keep the table's values,
            // and removed menus are gone. The temp rows for the role are then deleted.
            string sql_update = "update sys_role_permission set sys_role_permission.operate_grade=a.operate_grade,sys_role_permission.share_grade=a.share_grade from sys_role_permission_temp a ";
            sql_update += " where sys_role_permission.role_id=a.role_id and sys_role_permission.menu_id=a.menu_id and sys_role_permission.role_id='" + SqlQuote(roleid) + "'";
            sqlList.Add(sql_update);
            sqlList.Add("delete from sys_role_permission_temp where role_id='" + SqlQuote(roleid) + "'");
            // The six kinds of statement run in one transaction, in list order, so a failure
            // leaves the role's old rows in place.
            int rows = DbHelperSQL.ExecuteSqlTran(sqlList);
            return rows;
        }
        /// <summary>
        /// 分配菜单时读取权限
        /// </summary>
        public StringBuilder getAssignMenu(string roleid)
        {
            StringBuilder menuStr = new StringBuilder();
            string sql = "select menu_id from sys_role_permission where role_id='" + SqlQuote(roleid) + "' order by id";
            SqlDataReader reader = DbHelperSQL.ExecuteReader(sql);
            while (reader.Read())
            {
                // Ids are joined with commas in id order, for example 0101,0102; a role with no
                // rows gives an empty builder.
                if (menuStr.Length == 0) menuStr.Append(reader["menu_id"]);
                else menuStr.Append("," + reader["menu_id"]);
            }
            reader.Close();
            return menuStr;
        }
        /// <summary>
        /// 绑定角色权限
        /// </summary>
        public void bind_RolePermission(string roleid, out StringBuilder strTR)
        {
            StringBuilder strTemp = new StringBuilder();

            string sql = @"select menu_pid,b.menu_id,b.menu_name,b.menu_url,operate_grade,share_grade from  sys_role_permission a inner join sys_menu b on a.menu_id=b.menu_id
                 where enabled=0 and a.role_id='" + SqlQuote(roleid) + "' order by sort_id";
            SqlDataReader reader = DbHelperSQL.ExecuteReader(sql);

            // Rows are first collected into an XML document so that child menus can be found by
            // parent with XPath. Text fields are escaped with SecurityElement.Escape, and the two
            // grade fields are inserted as read.
            StringBuilder roleInfo = new StringBuilder("<root>");
            while (reader.Read())
            {
                roleInfo.Append("<record><menu_pid>" + SecurityElement.Escape(reader["menu_pid"].ToString()) + "</menu_pid><menu_id>" + SecurityElement.Escape(reader["menu_id"].ToString()) + "</menu_id><menu_name>" + SecurityElement.Escape(reader["menu_name"].ToString()) + "</menu_name><menu_url>" + SecurityElement.Escape(reader["menu_url"].ToString()) + "</menu_url><operate_grade>" + reader["operate_grade"].ToString() + "</operate_grade><share_grade>" + reader["share_grade"].ToString() + "</share_grade></record>");
            }
            reader.Close();
            roleInfo.Append("</root>");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(roleInfo.ToString());
            XmlNode xmlRoot = xmlDoc.SelectSingleNode("root");
            // Top-level menus are the records whose menu_pid is empty; a null database value also
            // turns into an empty string here.
            XmlNodeList xmlNodeList = xmlRoot.SelectNodes("record[menu_pid='']");
            foreach (XmlNode xn in xmlNodeList)//树形结构
            {
                XmlElement xe = (XmlElement)xn;
                XmlNodeList xNodeO = xe.ChildNodes;
                // Child index 2 is menu_name, 1 menu_id, 3 menu_url, 4 operate_grade and 5
                // share_grade. A menu whose name contains any of the four listed fragments is
                // skipped together with all its descendants, since recursion only starts under a
                // shown row.
                if (!(xNodeO[2].InnerText.IndexOf("报表") != -1 || xNodeO[2].InnerText.IndexOf("菜单分配") != -1 || xNodeO[2].InnerText.IndexOf("权限设置") != -1 || xNodeO[2].InnerText.IndexOf("系统日志") != -1))
                {
                    strTemp.Append("<tr align='left' style='height:22px'><td nowrap>&nbsp;" + xNodeO[2].InnerText + "&nbsp;</td>");
                    // Only menus with a URL get inputs: nine checkboxes for codes 0 to 8 and three
                    // radios for share levels 0 to 2. Menus without a URL get twelve placeholder
                    // cells so the columns still line up.
                    if (xNodeO[3].InnerText != string.Empty)
                    {
                        for (int i = 0; i <= 8; i++)
                        {
                            strTemp.Append("<td nowrap align='center' ><input type=checkbox name='chkOpr" + xNodeO[1].InnerText + "' value='" + i + "' ");
                            // A box is checked when its digit occurs in operate_grade, and every
                            // box is checked when the grade contains 8. For example, "013" checks
                            // 0, 1 and 3, while "8" checks all nine.
                            if (xNodeO[4].InnerText.Contains(i.ToString()) || (xNodeO[4].InnerText.Contains("8"))) strTemp.Append("checked");
                            strTemp.Append(" onclick='chgOpr(chkOpr" + xNodeO[1].InnerText + ")'></td>");
                        }
                        for (int j = 0; j <= 2; j++)
                        {
                            strTemp.Append("<td nowrap align='center' ><input type=radio name='radioShr" + xNodeO[1].InnerText + "' value='" + j + "' ");
                            if (xNodeO[5].InnerText == j.ToString()) strTemp.Append(" checked ");
                            strTemp.Append("></td>");
                        }
                    }
                    else
                    {
                        strTemp.Append("<td nowrap align='center'>无&nbsp;</td><td nowrap align='center'>无&nbsp;</td><td nowrap align='center'>无&nbsp;</td><td nowrap align='center'>无&nbsp;</td><td nowrap align='center'>无&nbsp;</td><td nowrap align='center'>无&nbsp;</td><td nowrap align='center'>无&nbsp;</td><td nowrap align='center'>无&nbsp;</td><td nowrap align='center'>无&nbsp;</td><td nowrap align='center'>无&nbsp;</td><td nowrap align='center'>无&nbsp;</td><td nowrap align='center'>无&nbsp;</td>");
                    }
                    strTemp.Append("</tr>");
                    // Child rows follow their parent directly, starting at tier 1.
                    strTemp.Append(add_Sub_Menu(xmlRoot, xNodeO[1].InnerText, 1).ToString());
                }
            }
            strTR = strTemp;
        }
        private StringBuilder add_Sub_Menu(XmlNode xn, string parentMenu, int tier)
        {
            StringBuilder strTemp = new StringBuilder();
            // The parent id is placed inside an XPath literal to select the records whose menu_pid
            // equals it.
            XmlNodeList xnl = xn.SelectNodes("record[menu_pid='" + parentMenu + "']");
            foreach (XmlNode xn1 in xnl)//树形结构
            {
                XmlElement xe = (XmlElement)xn1;
                XmlNodeList xnol = xe.ChildNodes;
                if (!(xnol[2].InnerText.IndexOf("报表") != -1 || xnol[2].InnerText.IndexOf("菜单分配") != -1 || xnol[2].InnerText.IndexOf("权限设置") != -1 || xnol[2].InnerText.IndexOf("系统日志") != -1))
                {
                    // The indent passed to CommonUtils.Space grows by 3 per tier, so a row at tier
                    // 2 gets Space(6) before its name.
                    strTemp.Append("<tr align='left' style='height:22px'><td nowrap>&nbsp;" + CommonUtils.Space(3 * tier) + xnol[2].InnerText + "&nbsp;</td>");

                    if (xnol[3].InnerText != string.Empty)
                    {
                        for (int i = 0; i <= 8; i++)
                        {
                            strTemp.Append("<td nowrap align='center' ><input type=checkbox name='chkOpr" + xnol[1].InnerText + "' value='" + i + "' ");
                            if (xnol[4].InnerText.Contains(i.ToString()) || (xnol[4].InnerText.Contains("8"))) strTemp.Append(" checked ");
                            strTemp.Append(" onclick='chgOpr(chkOpr" + xnol[1].InnerText + ")'></td>");
                        }
                        for (int j = 0; j <= 2; j++)
                        {
                            strTemp.Append("<td nowrap align='center' ><input type=radio name='radioShr" + xnol[1].InnerText + "' value='" + j + "' ");
                            if (xnol[5].InnerText == j.ToString()) strTemp.Append("checked");
                            strTemp.Append("></td>");
                        }
                    }
                    else
                    {
                        strTemp.Append("<td nowrap align='center'>无&nbsp;</td><td nowrap align='center'>无&nbsp;</td><td nowrap align='center'>无&nbsp;</td><td nowrap align='center'>无&nbsp;</td><td nowrap align='center'>无&nbsp;</td><td nowrap align='center'>无&nbsp;</td><td nowrap align='center'>无&nbsp;</td><td nowrap align='center'>无&nbsp;</td><td nowrap align='center'>无&nbsp;</td><td nowrap align='center'>无&nbsp;</td><td nowrap align='center'>无&nbsp;</td><td nowrap align='center'>无&nbsp;</td>");
                    }
                    strTemp.Append("</tr>");
                    // The recursion is depth-first, so each menu's whole subtree is written before
                    // its next sibling.
                    strTemp.Append(add_Sub_Menu(xn, xnol[1].InnerText, tier + 1));
                }
            }
            return strTemp;
        }

    }
}
