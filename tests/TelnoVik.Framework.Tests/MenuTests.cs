/*
 * Tests of sys_menu's Ext.Net tree code. AddMenus seeds a fixed two-level menu table that
 * RoleTests also uses. CreateTreeRoot wires a root node into a tree panel and a panel.
 * loodtreeview fills a root with the enabled menus.
 */
using Ext.Net;
using TelnoVik.DBUtility;
using TelnoVik.Framework;
using Xunit;

namespace TelnoVik.Framework.Tests
{
    [Collection("Database")]
    public class MenuTests
    {
        /// <summary>
        /// Menus of two levels: 01 (top, menu_pid null) and 02 (top, menu_pid ''); under 01 the
        /// leaves 0101 and 0102, a disabled 0103, the system log 0104; a top-level report menu 03.
        /// </summary>
        internal static void AddMenus()
        {
            SqlServerFixture.Clear("sys_menu");
            // A null menu_pid and an empty menu_pid both count as top level. Menu 0103 has
            // enabled=1 and is left out of every tree the tests check.
            DbHelperSQL.ExecuteSql("insert into sys_menu(menu_pid,menu_id,menu_name,menu_url,sort_id,enabled) values"
                + "(null,'01','系统管理','',2,0),('','02','基础资料','',1,0),('01','0102','角色管理','role.aspx',5,0),"
                + "('01','0101','计量单位','units.aspx',4,0),('01','0103','停用菜单','off.aspx',6,1),"
                + "('01','0104','系统日志','log.aspx',7,0),('','03','报表','',3,0)");
        }

        [Fact]
        public void CreateTreeRoot_SetsUpRootPanelAndTree()
        {
            TreeNode root = new TreeNode();
            TreePanel treePanel = new TreePanel();
            Panel panel = new Panel();

            // The root is expanded and gets the feed icon. It becomes the tree panel's only root,
            // the panel gets its title, and the expand-node listener gets a delay of 1.
            new sys_menu().CreateTreeRoot(root, treePanel, panel);

            Assert.True(root.Expanded);
            Assert.Equal(Icon.Feed, root.Icon);
            Assert.Same(root, Assert.Single(treePanel.Root));
            Assert.Equal("示例CAAP beta1.0", panel.Title);
            Assert.Equal(1, treePanel.Listeners.ExpandNode.Delay);
        }

        [Fact]
        public void Loodtreeview_BuildsEnabledMenusOfTwoLevels()
        {
            AddMenus();
            TreeNode root = new TreeNode();

            new sys_menu().loodtreeview(root);

            // Top menus are ordered by sort_id: 02 (1), 01 (2), 03 (3).
            Assert.Equal(new[] { "02", "01", "03" }, root.Nodes.ConvertAll(n => n.NodeID));
            TreeNode system = root.Nodes[1];
            // A menu that has children gets no click handler and opens with a single click.
            Assert.Null(system.Listeners.Click.Handler);
            Assert.True(system.SingleClickExpand);
            // The children follow sort_id 4, 5 and 7. Disabled 0103 (sort 6) is missing.
            Assert.Equal(new[] { "计量单位", "角色管理", "系统日志" }, system.Nodes.ConvertAll(n => n.Text));
            // Tab ids idClt0 and idClt1 count the leaves in order rather than using their menu
            // ids.
            Assert.Equal("addTab(#{TabPanel1}, 'idClt0', 'units.aspx','计量单位');", system.Nodes[0].Listeners.Click.Handler);
            Assert.Equal("addTab(#{TabPanel1}, 'idClt1', 'role.aspx','角色管理');", system.Nodes[1].Listeners.Click.Handler);
        }
    }
}
