/*
 * Tests of sys_dept against the shared database: the Ext.Net tree built from dept_pid links, a
 * record's add, read, update and delete, updating or deleting a missing id, and counting a
 * subtree. Every test starts from an empty sys_dept table. Dept builds a fully filled model where
 * only the parent, id, name and sort_id vary.
 */
using System;
using Ext.Net;
using Xunit;

namespace TelnoVik.Framework.Tests
{
    [Collection("Database")]
    public class DeptTests
    {
        private readonly sys_dept dal = new sys_dept();

        public DeptTests()
        {
            SqlServerFixture.Clear("sys_dept");
        }

        private static TelnoVik.Model.sys_dept Dept(string pid, string id, string name, int sort)
        {
            DateTime now = DateTime.Now;
            return new TelnoVik.Model.sys_dept
            {
                dept_pid = pid, dept_id = id, dept_name = name, short_name = name, tel = "010-1", fax = "010-2",
                email = "a@b.c", address = "北京", dept_type = 1, manager = "张三", remark = "",
                latest_date = now, latest_time = now, latest_user_id = "admin", latest_dept_id = "01",
                create_time = now, create_user_id = "admin", sort_id = sort
            };
        }

        [Fact]
        public void BuildTree_NestsDepartmentsUnderRootBySortId()
        {
            // The insert order is the reverse of the sort_id order, so the assertions show that
            // siblings are ordered by sort_id: 02 (sort 1) comes before 01 (sort 2), and 0101
            // before 0102.
            dal.Add(Dept("00", "01", "总部", 2));
            dal.Add(Dept("00", "02", "分部", 1));
            dal.Add(Dept("01", "0102", "财务部", 2));
            dal.Add(Dept("01", "0101", "人事部", 1));

            // The result is one fixed root "00" named 组织机构 with the house icon, and the rows whose
            // dept_pid is "00" sit under it.
            TreeNodeCollection nodes = dal.BuildTree(null);

            TreeNode root = Assert.Single(nodes);
            Assert.Equal("00", root.NodeID);
            Assert.Equal("组织机构", root.Text);
            Assert.Equal(Icon.House, root.Icon);
            Assert.Equal(new[] { "02", "01" }, root.Nodes.ConvertAll(n => n.NodeID));
            // Department 02 has no child rows, so its node has no children.
            Assert.Empty(root.Nodes[0].Nodes);
            Assert.Equal(new[] { "人事部", "财务部" }, root.Nodes[1].Nodes.ConvertAll(n => n.Text));
            // A child node gets the client-side function clickNode as its click listener.
            Assert.Equal("clickNode", root.Nodes[1].Nodes[0].Listeners.Click.Fn);
        }

        [Fact]
        public void DepartmentRecord_AddReadUpdateDelete()
        {
            // checkDeptid reports whether a dept_id exists: false before the add, true after.
            Assert.False(dal.checkDeptid("01"));
            Assert.True(dal.Add(Dept("00", "01", "总部", 1)) > 0);
            Assert.True(dal.checkDeptid("01"));

            TelnoVik.Model.sys_dept model = dal.GetModel("01");
            Assert.Equal("总部", model.dept_name);
            Assert.Equal("00", model.dept_pid);
            Assert.Equal(1, model.dept_type);

            // The new model reuses dept_id "01", so Update finds the row by that id and rewrites
            // the name and sort_id.
            model = Dept("00", "01", "集团总部", 5);
            Assert.True(dal.Update(model));
            Assert.Equal("集团总部", dal.GetModel("01").dept_name);
            Assert.Equal(5, dal.GetModel("01").sort_id);

            Assert.True(dal.Delete("01"));
            Assert.False(dal.checkDeptid("01"));
        }

        [Fact]
        public void UpdateAndDelete_OfMissingDepartment_ReturnFalse()
        {
            // Id 99 was never added, so both calls touch no row and return false.
            Assert.False(dal.Update(Dept("00", "99", "无", 1)));
            Assert.False(dal.Delete("99"));
        }

        [Fact]
        public void CheckNodeCount_CountsTheWholeSubtree()
        {
            dal.Add(Dept("00", "01", "总部", 1));
            dal.Add(Dept("01", "0101", "人事部", 1));
            dal.Add(Dept("0101", "010101", "招聘组", 1));
            dal.Add(Dept("00", "02", "分部", 2));

            // The count covers every descendant but not the node itself: under 00 are 01, 0101,
            // 010101 and 02, which makes 4; under 01 are 0101 and 010101, which makes 2; 02 has
            // none.
            Assert.Equal(4, dal.CheckNodeCount("00"));
            Assert.Equal(2, dal.CheckNodeCount("01"));
            Assert.Equal(0, dal.CheckNodeCount("02"));
        }
    }
}
