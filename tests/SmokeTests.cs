using Xunit;

namespace ShrimpleSearch.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Launch_ShowsSearchScreen()
        {
            using (var app = new AppSession())
            {
                var screen = app.Search("ubuntu");
                Assert.Contains("search results", screen);
                Assert.Equal(4, app.IndexerRequests());
                app.Search("ubuntu");
                Assert.Equal(0, app.IndexerRequests());
            }
        }
    }
}
