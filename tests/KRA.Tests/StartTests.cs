using Xunit;

namespace KRA.Tests
{
    /// <summary>S1: after sign-in the list pages open with their dates set to the database date (the other pages' opening is their first job's test).</summary>
    public class StartTests
    {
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
