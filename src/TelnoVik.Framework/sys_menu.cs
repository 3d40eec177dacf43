/*
 * Builds an Ext.Net navigation tree from the sys_menu table. loodtreeview loads every menu row
 * with enabled=0 into the myds field and adds the rows with a null or empty menu_pid as top-level
 * nodes under the given root. Bind then attaches children recursively by menu_pid, ordered by
 * sort_id. Child nodes that have a menu_url get a click handler that calls the client-side addTab,
 * and CreateTreeRoot configures the root, the panel title and an expand listener on the Ext.Net
 * controls.
 */
using System.Linq;
using TelnoVik.IFramework;
using TelnoVik.DBUtility;
using System.Data;
using System.Web.UI;
using System.Data.SqlClient;
using Ext.Net;
namespace TelnoVik.Framework
{
    public class sys_menu:Isys_menu
    {
        DataSet myds;
        /// <summary>
        /// Counter shared by all Bind calls on this instance and never reset. It supplies the
        /// number in the 'idClt' tab id that is passed to addTab.
        /// </summary>
        int k = 0;
        public sys_menu()
        { }
        public void loodtreeview(TreeNode root)
        {
            string strsql = "select ID,menu_pid,menu_id,menu_name,menu_url,sort_id from sys_menu where enabled=0";
            myds = DbHelperSQL.Query(strsql);
            // isnull treats both a null and an empty menu_pid as top-level. Top-level nodes get no
            // click handler, only single-click expand.
            DataRow[] rows = myds.Tables[0].Select("isnull(menu_pid,'')=''", "sort_id");
            for (int i = 0; i < rows.Length; i++)
            {
                TreeNode nodetmp = new TreeNode();

                nodetmp.Text = rows[i]["menu_name"].ToString();
                string strid = rows[i]["menu_id"].ToString();
                nodetmp.NodeID = strid;
                nodetmp.SingleClickExpand =true;             
                root.Nodes.Add(nodetmp);
                Bind(nodetmp, strid);
            }
        }
        /// <summary>
        /// 调取数据库生成树结构
        /// </summary>
        /// <param name="tnRoot">根</param>
        /// <param name="str">pid name </param>
        public void Bind(Ext.Net.TreeNode tnRoot, string str)
        {
            // Bind reads myds, so loodtreeview must run first on the same instance.
            DataRow[] temp = myds.Tables[0].Select("menu_pid='" + str + "'", "sort_id");
            if (temp.Length > 0)
            {

                for (int i = 0; i < temp.Length; i++)
                {
                    string strid = temp[i]["menu_id"].ToString();
                    string strurl = temp[i]["menu_url"].ToString();
                    string strname = temp[i]["menu_name"].ToString();
                    TreeNode treecld = new TreeNode();
                    treecld.Text = strname;
                    treecld.NodeID = strid;
                    // Menu entries with an empty menu_url only expand when clicked and open no
                    // tab.
                    if (strurl != string.Empty)
                    {
                        treecld.Listeners.Click.Handler = "addTab(#{TabPanel1}, 'idClt"+k.ToString()+"', '" + strurl + "','"+strname+"');";                      
                    }
                    treecld.SingleClickExpand = true;
                    tnRoot.Nodes.Add(treecld);
                    Bind(treecld, strid);
                    k++;
                }
            }
        }
        /// <summary>
        /// 创建树根
        /// </summary>
        public void CreateTreeRoot(TreeNode root,TreePanel treePanel,Panel panel)
        {
            
            root.Expanded = true;
            root.Icon = Icon.Feed;
            treePanel.Root.Add(root);
            panel.Title ="示例CAAP beta1.0";
            treePanel.Listeners.ExpandNode.Delay=1;
        }
    }
}
