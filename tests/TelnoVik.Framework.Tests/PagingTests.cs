/*
 * Tests of paging: basic_units.GetTable and sys_log.GetTable take an extra where clause, a page
 * number starting at 1 and a page size, and return one page plus the total count through out.
 * sys_role_permission.GetDataset runs the same kind of paging from raw parameters. Ids reads the
 * ID column in row order.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using TelnoVik.DBUtility;
using Xunit;

namespace TelnoVik.Framework.Tests
{
    [Collection("Database")]
    public class PagingTests
    {
        private static int[] Ids(DataTable table)
        {
            return Array.ConvertAll(table.Select(), row => Convert.ToInt32(row["ID"]));
        }

        [Fact]
        public void UnitsGetTable_GivesThePageInIdOrder_AndTheTotal()
        {
            SqlServerFixture.Clear("basic_units");
            basic_units dal = new basic_units();
            int[] ids = new int[7];
            for (int i = 0; i < ids.Length; i++)
            {
                // This adds E0, O1, E2, O3, E4, O5 and E6: even positions get the "E" prefix.
                ids[i] = dal.Add(UnitsTests.Unit(i % 2 == 0 ? "E" + i : "O" + i, "u" + i));
            }

            int rowCount;
            // Four ids start with E (E0, E2, E4, E6). Page 2 of size 2 holds E4 and E6, that is
            // ids[4] and ids[6].
            DataTable page = dal.GetTable(" and unit_id like 'E%'", 2, 2, out rowCount);

            Assert.Equal(4, rowCount);
            Assert.Equal(new[] { ids[4], ids[6] }, Ids(page));
            Assert.Equal("u4", page.Rows[0]["unit_name"]);
        }

        [Fact]
        public void LogGetTable_AndRoleGetDataset_PageTheLog()
        {
            SqlServerFixture.Clear("sys_log");
            for (int i = 1; i <= 5; i++)
            {
                // The third event is the only "删除" one, and each event_exp ends in two spaces.
                DbHelperSQL.ExecuteSql("insert into sys_log(event_type,event_exp,event_ip) values(@t,@e,'127.0.0.1')",
                    new SqlParameter("@t", i == 3 ? "删除" : "登录"), new SqlParameter("@e", "事件" + i + "  "));
            }
            int[] all = Ids(DbHelperSQL.Query("select ID from sys_log order by ID").Tables[0]);

            int rowCount;
            // Events 1, 2, 4 and 5 match. Page 2 of size 3 holds only the fourth match, all[4],
            // whose event_exp comes back without its trailing spaces.
            DataTable page = new sys_log().GetTable(" and event_type='登录'", 2, 3, out rowCount);
            Assert.Equal(4, rowCount);
            Assert.Equal(new[] { all[4] }, Ids(page));
            Assert.Equal("事件5", page.Rows[0]["event_exp"]);

            // @TotalRecorder is an output parameter; the call writes the total of the whole query
            // into it.
            SqlParameter[] parameters = {
                new SqlParameter("@SQL", "select ID,event_type from sys_log where 1=1  and event_type='登录'"),
                new SqlParameter("@OrderBy", "ID"),
                new SqlParameter("@CurPage", 1),
                new SqlParameter("@PageRows", 3),
                new SqlParameter("@TotalRecorder", SqlDbType.Int) { Direction = ParameterDirection.Output }
            };
            DataSet dataSet;
            new sys_role_permission().GetDataset(parameters, out dataSet);
            // Page 1 of size 3 gives the first three matches: events 1, 2 and 4.
            Assert.Equal(new[] { all[0], all[1], all[3] }, Ids(dataSet.Tables[0]));
            Assert.Equal(4, parameters[4].Value);
        }
    }
}
