/*
 * Tests of basic_units: a unit's add, read, update, list and delete by its identity ID, and
 * DeleteList with comma-separated IDs. Each test starts from an empty table. Unit builds the
 * models and PagingTests uses it too.
 */
using System;
using System.Data;
using Xunit;

namespace TelnoVik.Framework.Tests
{
    [Collection("Database")]
    public class UnitsTests
    {
        private readonly basic_units dal = new basic_units();

        public UnitsTests()
        {
            SqlServerFixture.Clear("basic_units");
        }

        internal static TelnoVik.Model.basic_units Unit(string id, string name)
        {
            DateTime now = DateTime.Now;
            return new TelnoVik.Model.basic_units
            {
                unit_id = id, unit_name = name, latest_time = now, latest_user_id = "admin",
                latest_dept_id = "01", create_time = now, create_user_id = "admin"
            };
        }

        [Fact]
        public void UnitRecord_AddReadUpdateDelete()
        {
            // Exists looks up by unit_id, while GetModel, Update and Delete go by ID.
            Assert.False(dal.Exists("KG"));
            int id = dal.Add(Unit("KG", "千克"));
            Assert.True(id > 0);
            Assert.True(dal.Exists("KG"));
            Assert.Equal("千克", dal.GetModel(id).unit_name);

            TelnoVik.Model.basic_units model = Unit("KG", "公斤");
            model.ID = id;
            // Update returns the number of rows changed: 1.
            Assert.Equal(1, dal.Update(model));
            Assert.Equal("公斤", dal.GetModel(id).unit_name);

            DataSet list = dal.GetList("unit_id='KG'");
            Assert.Equal(id, Convert.ToInt32(Assert.Single(list.Tables[0].Select())["ID"]));

            // Delete returns true once, and false when the row is already gone.
            Assert.True(dal.Delete(id));
            Assert.Null(dal.GetModel(id));
            Assert.False(dal.Delete(id));
        }

        [Fact]
        public void DeleteList_DeletesTheListedIds_AndNothingWhenOneIsNotANumber()
        {
            int a = dal.Add(Unit("A", "a"));
            int b = dal.Add(Unit("B", "b"));
            int c = dal.Add(Unit("C", "c"));

            // A non-numeric entry "x" makes the whole call return false, and all three rows
            // remain.
            Assert.False(dal.DeleteList(a + ",x"));
            Assert.Equal(3, dal.GetList("").Tables[0].Rows.Count);

            // A space after the comma is accepted; only a and c are deleted, leaving b.
            Assert.True(dal.DeleteList(a + ", " + c));
            DataRow left = Assert.Single(dal.GetList("").Tables[0].Select());
            Assert.Equal(b, Convert.ToInt32(left["ID"]));
        }
    }
}
