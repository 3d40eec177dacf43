/*
 * Tests of sys_role_permission on the seeded menus, two roles and a set of permission rows that
 * the constructor rebuilds before every test. The tests cover role lists, the menu tree script,
 * assigned menus, saving a role's menus, running a batch of statements all or nothing, grade
 * lookup, record add and delete, a count cached on the page, and the HTML permission grid. Grades
 * gives a role's rows as a compact string to compare.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using TelnoVik.DBUtility;
using Xunit;

namespace TelnoVik.Framework.Tests
{
    [Collection("Database")]
    public class RoleTests
    {
        private readonly sys_role_permission dal = new sys_role_permission();

        public RoleTests()
        {
            // AddMenus clears and refills sys_menu on its own, before the role tables are cleared.
            MenuTests.AddMenus();
            SqlServerFixture.Clear("sys_role", "sys_role_permission", "sys_role_permission_temp");
            DbHelperSQL.ExecuteSql("insert into sys_role(role_id,role_name,role_exp) values('R1','系统管理员','全部'),('R2','操作员','录入')");
            // R1 has 01, 0101 (grade "13", share 1), 0102 ("8", 2), 0104 and 03. R2 has only 0101.
            DbHelperSQL.ExecuteSql("insert into sys_role_permission(role_id,menu_id,operate_grade,share_grade) values"
                + "('R1','01','',0),('R1','0101','13',1),('R1','0102','8',2),('R1','0104','1',0),('R1','03','',0),('R2','0101','1',0)");
        }

        /// <summary>
        /// Each row becomes "menu:operate:share", joined by spaces in menu_id order; for R2 this
        /// gives "0101:1:0".
        /// </summary>
        private static string Grades(string roleid)
        {
            StringBuilder grades = new StringBuilder();
            foreach (DataRow row in DbHelperSQL.Query("select menu_id,operate_grade,share_grade from sys_role_permission where role_id='" + roleid + "' order by menu_id").Tables[0].Rows)
            {
                grades.Append(row[0] + ":" + row[1] + ":" + row[2] + " ");
            }
            return grades.ToString().Trim();
        }

        [Fact]
        public void Roles_NewestFirst_WithIdAndName()
        {
            DataTable roles = dal.get_roleInfo().Tables[0];
            // R2 comes before R1, the reverse of insert order.
            Assert.Equal(new[] { "R2", "R1" }, Array.ConvertAll(roles.Select(), r => r["role_id"].ToString()));
            Assert.Equal("录入", roles.Rows[0]["role_exp"]);

            DataTable names = dal.GetRole();
            // GetRole joins id and name with a full-width colon into role_name.
            Assert.Equal("R2：操作员", names.Rows[0]["role_name"]);
            Assert.Equal("R1：系统管理员", names.Rows[1]["role_name"]);
        }

        [Fact]
        public void MenuTree_AssignedMenus_AndRoleMenuRows()
        {
            // Each enabled menu gives one line ending in \r\n, keyed parent_id: 0101 gives
            // "01_0101", a null parent gives "0_01", an empty parent gives "_02". Disabled 0103
            // gives none.
            string tree = dal.getTreeStr().ToString();
            Assert.Contains("tree.N[\"01_0101\"]=\"ctrl:sel;checked:0;T:计量单位;\"\r\n", tree);
            Assert.Contains("tree.N[\"0_01\"]=\"ctrl:sel;checked:0;T:系统管理;\"\r\n", tree);
            Assert.Contains("tree.N[\"_02\"]=\"ctrl:sel;checked:0;T:基础资料;\"\r\n", tree);
            Assert.DoesNotContain("停用菜单", tree);

            Assert.Equal("01,0101,0102,0104,03", dal.getAssignMenu("R1").ToString());

            DataTable rows = dal.role_permission_menu("R1").Tables[0];
            // Top menus come first, then submenus, and a NULL menu_pid comes back as "".
            Assert.Equal(new[] { "01", "03", "0101", "0102", "0104" }, Array.ConvertAll(rows.Select(), r => r["menu_id"].ToString()));
            Assert.Equal("", rows.Rows[0]["menu_pid"]);
            Assert.Equal("13", rows.Rows[2]["operate_grade"]);
        }

        [Fact]
        public void SavePermission_AssignsTheMenus_AndKeepsTheGradesOfMenusThatStay()
        {
            // The new set 01, 0101, 0103 drops 0102, 0104 and 03. Menu 0101 keeps grade 13 and
            // share 1, new 0103 gets an empty grade and share 0, R2 is untouched, and the temp
            // table ends up empty.
            int rows = dal.savePermission(PageBaseTests.User, "R1", new StringBuilder("01,0101,0103"));

            Assert.True(rows > 0);
            Assert.Equal("01::0 0101:13:1 0103::0", Grades("R1"));
            Assert.Equal("0101:1:0", Grades("R2"));
            Assert.Empty(DbHelperSQL.Query("select * from sys_role_permission_temp").Tables[0].Rows);
        }

        [Fact]
        public void RolePermissionSet_RunsAllOrNothing()
        {
            // The batch runs with a current request and a session user, as on a page.
            SitePage.Open("admin", PageBaseTests.User);

            // The second statement names a missing column and fails, so the call returns 0 and the
            // first update is rolled back: 0101 keeps "13".
            Assert.Equal(0, dal.role_permission_set(new List<string> {
                "update sys_role_permission set operate_grade='0123' where role_id='R1' and menu_id='0101'",
                "update sys_role_permission set share_grade=9 where nothere=1" }));
            Assert.Equal("13", Grades("R1").Split(' ')[1].Split(':')[1]);

            // Both statements succeed: the call returns 2 and both changes stay.
            Assert.Equal(2, dal.role_permission_set(new List<string> {
                "update sys_role_permission set operate_grade='0123' where role_id='R1' and menu_id='0101'",
                "update sys_role_permission set share_grade=2 where role_id='R2'" }));
            Assert.Equal("0101:0123:1", Grades("R1").Split(' ')[1]);
            Assert.Equal("0101:1:2", Grades("R2"));
        }

        [Fact]
        public void PermissionRecords_AddGradeListDeleteAndRemove()
        {
            int shareGrade;
            // The grade comes back as the result and the share through out. A missing role and
            // menu pair gives "" and 0.
            Assert.Equal("13", dal.operate_grade("R1", "0101", out shareGrade));
            Assert.Equal(1, shareGrade);
            Assert.Equal("", dal.operate_grade("R2", "0102", out shareGrade));
            Assert.Equal(0, shareGrade);

            // Add returns the new ID; an operate_grade that is never set is stored as "".
            int id = dal.Add(new TelnoVik.Model.sys_role_permission { role_id = "R2", menu_id = "0102" });
            Assert.True(id > 0);
            // The argument is raw where text, so it can carry an order by.
            List<TelnoVik.Model.sys_role_permission> list = dal.GetModelList("role_id='R2' order by ID");
            Assert.Equal(new[] { "0101", "0102" }, list.ConvertAll(m => m.menu_id));
            Assert.Equal(id, list[1].ID);
            Assert.Equal("", list[1].operate_grade);

            dal.DeleteMenu_id("R2", "0102");
            Assert.Single(dal.GetModelList("role_id='R2'"));

            // Remove returns true while it deletes rows and false once none are left.
            Assert.True(dal.role_permission_remove("R2"));
            Assert.Empty(dal.GetModelList("role_id='R2'"));
            Assert.False(dal.role_permission_remove("R2"));
        }

        [Fact]
        public void GetRecordcount_CountsOnce_ThenReadsThePageCache()
        {
            SitePage page = new SitePage();
            SitePage.Open("admin", PageBaseTests.User);
            // ProcessRequest gives the page its Cache. The count's key is the type name,
            // "totalRecord" and the SQL, and removing it makes the first call query the database.
            page.ProcessRequest(System.Web.HttpContext.Current);
            page.Cache.Remove(dal.GetType() + "totalRecord" + "select count(1) from sys_role");

            Assert.Equal(2, dal.GetRecordcount(page, "select count(1) from sys_role"));
            DbHelperSQL.ExecuteSql("insert into sys_role(role_id,role_name) values('R3','访客')");
            // The insert is not seen: the same SQL reads 2 from the cache. Other SQL gives another
            // key and a fresh count of 1.
            Assert.Equal(2, dal.GetRecordcount(page, "select count(1) from sys_role"));
            Assert.Equal(1, dal.GetRecordcount(page, "select count(1) from sys_role where role_id='R3'"));
        }

        [Fact]
        public void BindRolePermission_GivesRowsForTopMenusAndIndentedSubMenus()
        {
            // Ampersands in the name and the URL; the grid writes the name unescaped.
            DbHelperSQL.ExecuteSql("insert into sys_menu(menu_pid,menu_id,menu_name,menu_url,sort_id,enabled) values('01','0105','单位&仓库','stock.aspx?a=1&b=2',8,0)");
            DbHelperSQL.ExecuteSql("insert into sys_role_permission(role_id,menu_id,operate_grade,share_grade) values('R1','0105','1',0)");
            StringBuilder grid;
            dal.bind_RolePermission("R1", out grid);
            string html = grid.ToString();

            // There are four rows: 系统管理, 计量单位, 角色管理 and 单位&仓库. Menus 03 and 0104 get none,
            // although R1 holds rows for them.
            string[] rows = html.Split(new[] { "</tr>" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(4, rows.Length);
            // A top menu's name is padded with one &nbsp; on each side, and its operate column
            // reads 无.
            Assert.StartsWith("<tr align='left' style='height:22px'><td nowrap>&nbsp;系统管理&nbsp;</td><td nowrap align='center'>无&nbsp;</td>", rows[0]);
            // A submenu's name gets four &nbsp; before it.
            Assert.Contains("<td nowrap>&nbsp;&nbsp;&nbsp;&nbsp;计量单位&nbsp;</td>", rows[1]);
            // Grade "13" checks boxes 1 and 3. Box 2 stays unchecked with an onclick, and share 1
            // checks radio 1.
            Assert.Contains("name='chkOpr0101' value='1'  checked ", rows[1]);
            Assert.Contains("name='chkOpr0101' value='3'  checked ", rows[1]);
            Assert.Contains("name='chkOpr0101' value='2'  onclick", rows[1]);
            Assert.Contains("name='radioShr0101' value='1' checked>", rows[1]);
            Assert.Contains("name='radioShr0101' value='0' >", rows[1]);
            Assert.Contains("角色管理", rows[2]);
            // Row 0102 (grade "8") has no unchecked value-0 box with an onclick.
            Assert.DoesNotContain("value='0'  onclick", rows[2]);
            Assert.Contains("单位&仓库", rows[3]);
            Assert.DoesNotContain("报表", html);
            Assert.DoesNotContain("系统日志", html);
        }
    }
}
