/*
 * Tests of the basic_companyInfo data class against the shared database, checking how a company
 * row and its logo bytes come back through Add, GetModel, GetBuffer, Update and Update1. Every
 * test starts from an empty company table. Company builds the models and fills each string
 * property left null with "-".
 */
using System;
using TelnoVik.DBUtility;
using Xunit;

namespace TelnoVik.Framework.Tests
{
    /// <summary>
    /// Joins the "Database" collection, so it shares the one SqlServerFixture and its tests never
    /// run in parallel with other database tests.
    /// </summary>
    [Collection("Database")]
    public class CompanyTests
    {
        private readonly basic_companyInfo dal = new basic_companyInfo();

        public CompanyTests()
        {
            // xUnit builds a new instance for each test, so this clear runs before every test.
            SqlServerFixture.Clear("basic_companyInfo");
        }

        private static TelnoVik.Model.basic_companyInfo Company(string id, string name, byte[] logo)
        {
            TelnoVik.Model.basic_companyInfo model = new TelnoVik.Model.basic_companyInfo
            {
                company_id = id, company_name = name, logo = logo, modify_time = DateTime.Now, create_time = DateTime.Now
            };
            // Reflection walks every property, and only null strings get "-"; the id and name that
            // are passed in stay as given.
            foreach (var property in typeof(TelnoVik.Model.basic_companyInfo).GetProperties())
            {
                if (property.PropertyType == typeof(string) && property.GetValue(model) == null)
                {
                    property.SetValue(model, "-");
                }
            }
            return model;
        }

        [Fact]
        public void CompanyProfile_AddReadUpdate_WithLogo()
        {
            // On an empty table, the parameterless GetModel gives null.
            Assert.Null(dal.GetModel());
            byte[] logo = new byte[10000];
            // The fixed seed gives the same 10000 bytes on every run.
            new Random(1).NextBytes(logo);

            int id = dal.Add(Company("C01", "泰诺维", logo));
            Assert.True(dal.Exists("C01"));
            Assert.Equal("泰诺维", dal.GetModel(id).company_name);
            Assert.Equal(logo, dal.GetModel().logo);
            Assert.Equal(logo, dal.GetBuffer(id));

            TelnoVik.Model.basic_companyInfo model = Company("C01", "泰诺维科技", new byte[] { 1, 2, 3 });
            model.ID = id;
            Assert.Equal(1, dal.Update(model));
            Assert.Equal(new byte[] { 1, 2, 3 }, dal.GetBuffer(id));

            // With a null logo, Update1 changes the name but keeps the logo stored by the previous
            // Update, as the last assertion shows.
            model = Company("C01", "泰诺维集团", null);
            model.ID = id;
            Assert.Equal(1, dal.Update1(model));
            Assert.Equal("泰诺维集团", dal.GetModel(id).company_name);
            Assert.Equal(new byte[] { 1, 2, 3 }, dal.GetModel(id).logo);
        }

        [Fact]
        public void GetBuffer_OfCompanyWithoutLogo_IsNull()
        {
            // A raw insert that leaves the logo column NULL.
            DbHelperSQL.ExecuteSql("insert into basic_companyInfo(company_id,company_name) values('C02','无标志')");
            TelnoVik.Model.basic_companyInfo model = dal.GetModel();

            Assert.Null(model.logo);
            Assert.Null(dal.GetBuffer(model.ID));
            // No row has the ID one past the only row, so GetModel returns null.
            Assert.Null(dal.GetModel(model.ID + 1));
        }
    }
}
