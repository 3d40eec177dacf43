/*
 * Manages the sys_dept table of departments and turns it into an Ext.Net tree. BuildTree loads
 * every department into the myds field, adds a fixed root node with NodeID "00", and then calls
 * Bind recursively to attach each department under the node whose dept_id equals its dept_pid,
 * with siblings ordered by sort_id. Bind reads myds, so it only works after BuildTree has filled
 * that field. CheckNodeCount and GetChildNodeCount follow the same parent links over their own
 * freshly loaded set to count descendants. The remaining methods insert rows and check, read,
 * update or delete single rows by dept_id, using bound parameters.
 */
using System;
using System.Linq;
using System.Text;
using Ext.Net;
using TelnoVik.DBUtility;
using System.Data;
using System.Data.SqlClient;
using TelnoVik.Model;
using TelnoVik.IFramework;


namespace TelnoVik.Framework
{
    public class sys_dept : Isys_dept
    {
        /// <summary>
        /// Holds the full department list loaded by BuildTree. Bind filters this set in memory
        /// instead of querying once per node, and the set stays on the instance until BuildTree
        /// runs again.
        /// </summary>
        DataSet myds;

        public sys_dept()
        { }


        /// <summary>
        /// 生成组织机构树
        /// </summary>
        /// <param name="nodes"></param>
        /// <returns></returns>
        public TreeNodeCollection BuildTree(TreeNodeCollection nodes)
        {
            // A null collection is replaced by a new one, so in that case the caller must use the
            // return value, not the argument.
            if (nodes == null)
            {
                nodes = new TreeNodeCollection();
            }
            //定义组织机构根节点
            TreeNode rootNode = new TreeNode();
            // NodeID "00" is the dept_pid value of top-level departments, so the root stands for
            // the parent those rows name.
            rootNode.NodeID = "00";
            rootNode.Text = "组织机构";
            rootNode.Icon = Icon.House;
            // Every node, including the root, calls the client-side function clickNode when
            // clicked.
            rootNode.Listeners.Click.Fn = "clickNode";                
            //组织节点到树
            nodes.Add(rootNode);

            string strSql = "select ID,dept_pid,dept_id,dept_name,sort_id from sys_dept";
            // A single query loads all departments, and the whole tree is then built from this
            // in-memory set.
            myds = DbHelperSQL.Query(strSql);
            // Top-level departments are those whose dept_pid is '00', sorted by sort_id.
            DataRow[] temp = myds.Tables[0].Select("dept_pid='00'", "sort_id");
            for (int i = 0; i < temp.Length; i++)
            {
                TreeNode treecld = new TreeNode();
                treecld.Text = temp[i]["dept_name"].ToString();
                string deptid = temp[i]["dept_id"].ToString();
                treecld.NodeID = deptid;
                treecld.IconCls = "no-icon";
                treecld.Listeners.Click.Fn = "clickNode";               
                rootNode.Nodes.Add(treecld);
                // Bind completes this node's subtree before the loop moves to the next sibling, so
                // the tree is built depth-first.
                Bind(treecld, deptid);
    
            }

            return nodes;
        }
        /// <summary>
        /// 调取数据库生成树结构
        /// </summary>
        /// <param name="tnRoot">根</param>
        /// <param name="str">pid name </param>
        public void Bind(Ext.Net.TreeNode tnRoot, string str)
        {
            // Child rows are those whose dept_pid equals str, in sort_id order. The recursion
            // stops only at a dept_id that has no children, so the dept_pid links must form a
            // tree. A department that is its own ancestor would recurse without end.
            DataRow[] temp = myds.Tables[0].Select("dept_pid='" + str + "'", "sort_id");
            if (temp.Length > 0)
            {

                for (int i = 0; i < temp.Length; i++)
                {
                    string strid = temp[i]["dept_id"].ToString();
                    string strname = temp[i]["dept_name"].ToString();
                    TreeNode treecld = new TreeNode();
                    treecld.Text = strname;
                    treecld.NodeID = strid;
                    treecld.IconCls = "no-icon";
                    treecld.Listeners.Click.Fn = "clickNode";               
                    tnRoot.Nodes.Add(treecld);
                    Bind(treecld, strid);

                }
            }

        }
        /// <summary>
        /// 检查 部门id在本表中是否已经存在
        /// </summary>
        /// <param name="deptid">部门id</param>
        /// <returns>是否存在</returns>
        public bool checkDeptid(string deptid)
        {
            // The method reports whether any row already uses this dept_id. BuildTree and Bind use
            // dept_id as the node ID, so a repeated dept_id would show one department's children
            // under both nodes.
            string strSql = "select count(1) from sys_dept where dept_id=@dept_id";
            SqlParameter[] parameters = {
					new SqlParameter("@dept_id", SqlDbType.NVarChar,20)			};
            // A null id is sent as DBNull rather than left without a value.
            parameters[0].Value = (object)deptid ?? DBNull.Value;
            bool exb = DbHelperSQL.Exists(strSql, parameters);
            return exb;
        }
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int Add(TelnoVik.Model.sys_dept model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into sys_dept(");
            strSql.Append("dept_pid,dept_id,dept_name,short_name,tel,fax,email,address,dept_type,manager,remark,latest_date,latest_time,latest_user_id,latest_dept_id,create_time,create_user_id,sort_id)");
            strSql.Append(" values (");
            strSql.Append("@dept_pid,@dept_id,@dept_name,@short_name,@tel,@fax,@email,@address,@dept_type,@manager,@remark,@latest_date,@latest_time,@latest_user_id,@latest_dept_id,@create_time,@create_user_id,@sort_id)");
            // The batch ends by selecting the identity value just generated, and that value
            // becomes Add's return value.
            strSql.Append(";select @@IDENTITY");
            SqlParameter[] parameters = {
					new SqlParameter("@dept_pid", SqlDbType.NVarChar,20),
					new SqlParameter("@dept_id", SqlDbType.NVarChar,20),
					new SqlParameter("@dept_name", SqlDbType.NVarChar,30),
					new SqlParameter("@short_name", SqlDbType.NVarChar,10),
					new SqlParameter("@tel", SqlDbType.NVarChar,20),
					new SqlParameter("@fax", SqlDbType.NVarChar,20),
					new SqlParameter("@email", SqlDbType.NVarChar,20),
					new SqlParameter("@address", SqlDbType.NVarChar,200),
					new SqlParameter("@dept_type", SqlDbType.TinyInt),
					new SqlParameter("@manager", SqlDbType.NVarChar,20),
					new SqlParameter("@remark", SqlDbType.NVarChar,200),
					new SqlParameter("@latest_date", SqlDbType.SmallDateTime),
					new SqlParameter("@latest_time", SqlDbType.SmallDateTime),
					new SqlParameter("@latest_user_id", SqlDbType.NVarChar,20),
					new SqlParameter("@latest_dept_id", SqlDbType.NVarChar,20),
					new SqlParameter("@create_time", SqlDbType.SmallDateTime),
					new SqlParameter("@create_user_id", SqlDbType.NVarChar,20),
					new SqlParameter("@sort_id", SqlDbType.Int)};
            parameters[0].Value = model.dept_pid;
            parameters[1].Value = model.dept_id;
            parameters[2].Value = model.dept_name;
            parameters[3].Value = model.short_name;
            parameters[4].Value = model.tel;
            parameters[5].Value = model.fax;
            parameters[6].Value = model.email;
            parameters[7].Value = model.address;
            parameters[8].Value = model.dept_type;
            parameters[9].Value = model.manager;
            parameters[10].Value = model.remark;
            parameters[11].Value = model.latest_date;
            parameters[12].Value = model.latest_time;
            parameters[13].Value = model.latest_user_id;
            parameters[14].Value = model.latest_dept_id;
            parameters[15].Value = model.create_time;
            parameters[16].Value = model.create_user_id;
            parameters[17].Value = model.sort_id;

            object obj = DbHelperSQL.GetSingle(strSql.ToString(), parameters);
            // The method returns 0 when no scalar comes back. Otherwise the identity is converted
            // to int.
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
        public bool Update(TelnoVik.Model.sys_dept model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update sys_dept set ");
            strSql.Append("dept_name=@dept_name,");
            strSql.Append("short_name=@short_name,");
            strSql.Append("tel=@tel,");
            strSql.Append("fax=@fax,");
            strSql.Append("email=@email,");
            strSql.Append("address=@address,");
            strSql.Append("dept_type=@dept_type,");
            strSql.Append("manager=@manager,");
            strSql.Append("remark=@remark,");
            strSql.Append("latest_date=@latest_date,");
            strSql.Append("latest_time=@latest_time,");
            strSql.Append("latest_user_id=@latest_user_id,");
            strSql.Append("latest_dept_id=@latest_dept_id,");
            strSql.Append("sort_id=@sort_id");
            // The row is found by dept_id, so this method never changes dept_id, dept_pid or the
            // create_* columns, which also means it cannot move a department under another parent.
            // SqlParameters are bound by name, so the array order differing from the order in the
            // SQL text has no effect.
            strSql.Append(" where dept_id=@dept_id");
            SqlParameter[] parameters = {
					new SqlParameter("@dept_name", SqlDbType.NVarChar,30),
					new SqlParameter("@short_name", SqlDbType.NVarChar,10),
					new SqlParameter("@tel", SqlDbType.NVarChar,20),
					new SqlParameter("@fax", SqlDbType.NVarChar,20),
					new SqlParameter("@email", SqlDbType.NVarChar,20),
					new SqlParameter("@address", SqlDbType.NVarChar,200),
					new SqlParameter("@dept_type", SqlDbType.TinyInt),
					new SqlParameter("@manager", SqlDbType.NVarChar,20),
					new SqlParameter("@remark", SqlDbType.NVarChar,200),
					new SqlParameter("@latest_date", SqlDbType.SmallDateTime),
					new SqlParameter("@latest_time", SqlDbType.SmallDateTime),
					new SqlParameter("@latest_user_id", SqlDbType.NVarChar,20),
					new SqlParameter("@latest_dept_id", SqlDbType.NVarChar,20),
					new SqlParameter("@dept_id", SqlDbType.NVarChar,20),
					new SqlParameter("@sort_id", SqlDbType.Int)};
            parameters[0].Value = model.dept_name;
            parameters[1].Value = model.short_name;
            parameters[2].Value = model.tel;
            parameters[3].Value = model.fax;
            parameters[4].Value = model.email;
            parameters[5].Value = model.address;
            parameters[6].Value = model.dept_type;
            parameters[7].Value = model.manager;
            parameters[8].Value = model.remark;
            parameters[9].Value = model.latest_date;
            parameters[10].Value = model.latest_time;
            parameters[11].Value = model.latest_user_id;
            parameters[12].Value = model.latest_dept_id;
            parameters[13].Value = model.dept_id;
            parameters[14].Value = model.sort_id;

            int rows = DbHelperSQL.ExecuteSql(strSql.ToString(), parameters);
            // The method returns true when at least one row had this dept_id.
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
        /// 删除一条数据
        /// </summary>
        public bool Delete(string deptid)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from sys_dept ");
            // Only the row with this dept_id is removed. Rows whose dept_pid points to it are left
            // as they are, and BuildTree can then no longer reach them from the root.
            strSql.Append(" where dept_id=@dept_id");
            SqlParameter[] parameters = {
					new SqlParameter("@dept_id", SqlDbType.NVarChar,20)			};
            parameters[0].Value = deptid;

            int rows = DbHelperSQL.ExecuteSql(strSql.ToString(), parameters);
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
        public TelnoVik.Model.sys_dept GetModel(string deptid)
        {
            TelnoVik.Model.sys_dept model = new TelnoVik.Model.sys_dept();
            // Only the descriptive columns and sort_id are read, so the model's latest_* and
            // create_* fields keep their default values.
            string strSql = "select top 1 ID,dept_pid,dept_id,dept_name,short_name,tel,fax,email,address,dept_type,manager,remark,sort_id from sys_dept where dept_id=@dept_id";
            SqlParameter[] parameters = {
					new SqlParameter("@dept_id", SqlDbType.NVarChar,20)			};
            parameters[0].Value = (object)deptid ?? DBNull.Value;
            DataSet ds = DbHelperSQL.Query(strSql, parameters);
            // When no row matches, the new empty model is returned instead of null, so a null
            // check cannot detect a missing department.
            if (ds.Tables[0].Rows.Count > 0)
            {
                if (ds.Tables[0].Rows[0]["ID"] != null)
                {
                    model.ID = int.Parse(ds.Tables[0].Rows[0]["ID"].ToString());
                }
                if (ds.Tables[0].Rows[0]["dept_pid"] != null)
                {
                    model.dept_pid = ds.Tables[0].Rows[0]["dept_pid"].ToString();
                }
                if (ds.Tables[0].Rows[0]["dept_id"] != null)
                {
                    model.dept_id = ds.Tables[0].Rows[0]["dept_id"].ToString();
                }
                if (ds.Tables[0].Rows[0]["dept_name"] != null)
                {
                    model.dept_name = ds.Tables[0].Rows[0]["dept_name"].ToString();
                }
                if (ds.Tables[0].Rows[0]["short_name"] != null)
                {
                    model.short_name = ds.Tables[0].Rows[0]["short_name"].ToString();
                }
                if (ds.Tables[0].Rows[0]["tel"] != null)
                {
                    model.tel = ds.Tables[0].Rows[0]["tel"].ToString();
                }
                if (ds.Tables[0].Rows[0]["fax"] != null)
                {
                    model.fax = ds.Tables[0].Rows[0]["fax"].ToString();
                }
                if (ds.Tables[0].Rows[0]["email"] != null)
                {
                    model.email = ds.Tables[0].Rows[0]["email"].ToString();
                }
                if (ds.Tables[0].Rows[0]["address"] != null)
                {
                    model.address = ds.Tables[0].Rows[0]["address"].ToString();
                }
                if (ds.Tables[0].Rows[0]["dept_type"] != null)
                {
                    model.dept_type = int.Parse(ds.Tables[0].Rows[0]["dept_type"].ToString());
                }
                if (ds.Tables[0].Rows[0]["manager"] != null)
                {
                    model.manager = ds.Tables[0].Rows[0]["manager"].ToString();
                }
                if (ds.Tables[0].Rows[0]["remark"] != null)
                {
                    model.remark = ds.Tables[0].Rows[0]["remark"].ToString();
                }
                if (ds.Tables[0].Rows[0]["sort_id"] != null)
                {
                    model.sort_id = int.Parse(ds.Tables[0].Rows[0]["sort_id"].ToString());
                }
            }
            return model;
        }

        /// <summary>
        /// 检查节点数量
        /// </summary>
        /// <param name="deptid">节点值</param>
        /// <returns></returns>
        public int CheckNodeCount(string deptid)
        {
            // This local set hides the myds field, so counting does not replace the data that
            // BuildTree cached for Bind.
            DataSet myds;
            int count = 0;
            string strSql = "select ID,dept_pid,dept_id,dept_name,sort_id from sys_dept";
            myds = DbHelperSQL.Query(strSql);
            // Each direct child counts as one plus all of its descendants. For example, if A has
            // children B and C and B has child D, then for A the subtree of B adds 1 for D and B
            // itself brings the count to 2. C adds nothing and itself brings the count to 3, which
            // counts B, C and D.
            DataRow[] temp = myds.Tables[0].Select("dept_pid='" + deptid + "'", "sort_id");
            for (int i = 0; i < temp.Length; i++)
            {
                string strcid = temp[i]["dept_id"].ToString();
                count = GetChildNodeCount(strcid, myds, count);
                count++;
            }

            return count;
        }
        /// <summary>
        /// 获取子节点添加到count
        /// </summary>
        /// <param name="deptid"></param>
        /// <param name="myds"></param>
        /// <param name="count"></param>
        public int GetChildNodeCount(string deptid, DataSet myds, int count)
        {
            // The running count is passed down and then returned. Each child adds one before its
            // own children are counted, so the result is the incoming count plus the number of
            // descendants of deptid.
            DataRow[] temp = myds.Tables[0].Select("dept_pid='" + deptid + "'", "sort_id");
            if (temp.Length > 0)
            {

                for (int i = 0; i < temp.Length; i++)
                {
                    string strid = temp[i]["dept_id"].ToString();
                    count++;
                    count = GetChildNodeCount(strid, myds, count);

                }
            }
            return count;
        }

    }
}
