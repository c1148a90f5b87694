using Xunit;

namespace KRA.Tests
{
    /// <summary>S1: after sign-in each page opens with its lists filled from the database.</summary>
    public class StartTests
    {
        [Fact]
        public void RegistrationFormOpensWithItsLists()
        {
            var site = new Site();
            string html = site.Open("/KRA/RegistrationForm.aspx");
            Assert.Contains("West Bengal", html);
            Assert.Contains(Site.Sql("select cou_country from tbl_master_country limit 1").ToString(), html);
            Assert.Contains(Site.Sql("select city_name from tbl_master_city limit 1").ToString(), html);
        }

        [Fact]
        public void ExportPageListsRolesCompaniesAndKras()
        {
            var site = new Site();
            string html = site.Open("/KRA/Kra_Export.aspx");
            Assert.Contains(Site.Sql("select cmp_name from tbl_master_company order by cmp_id limit 1").ToString(), html);
            Assert.Contains("NDML", html);
            Assert.Contains(Site.Sql("select KRAStaticData_Value from Config_KRAStaticData where KRAStaticData_Type='Intermediary Role' and KRAStaticData_KRAId='2' limit 1").ToString(), html);
        }

        [Theory]
        [InlineData("/KRA/KraAuthentication.aspx")]
        [InlineData("/KRA/KraCreateTradinAcc.aspx")]
        public void ListPagesOpenWithTheDatabaseDate(string path)
        {
            var site = new Site();
            string html = site.Open(path);
            string today = ((System.DateTime)Site.Sql("select now()::timestamp")).ToString("dd-MM-yyyy");
            Assert.Contains(today, html);
        }
    }
}
