/*
 * Checks that the home page shows a sample article's title and its article link.
 */
using Xunit;

namespace Backend.Tests
{
    public class HomeTests
    {
        [Fact]
        public void HomePageListsTheSampleArticles()
        {
            string html = Site.Get("/");
            Assert.Contains("人工智能的新进展", html);
            Assert.Contains("weixin_article.aspx?id=1", html);
        }
    }
}
