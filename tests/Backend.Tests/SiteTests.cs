/*
 * Requests the public pages and the js/ handlers of the running site through Site and checks their
 * HTML or text against the sample data. Bad ids are expected to redirect home. The visit test
 * compares the counter on detail.aspx?id=4 before and after one call, and the account search test
 * polls until the collected account appears.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The public pages and the AJAX handlers (js/) against the sample data.</summary>
    public class SiteTests
    {
        /// <summary>
        /// Each path has a missing, empty or non-numeric id, or trailing characters such as 1;, and
        /// must answer 302 to /, which Site.Send doesn't follow.
        /// </summary>
        [Theory]
        [InlineData("/detail.aspx")]
        [InlineData("/detail.aspx?id=abc")]
        [InlineData("/weixin_search.aspx?k=")]
        [InlineData("/subject_article.aspx?id=x")]
        [InlineData("/weixin_article.aspx?id=x")]
        [InlineData("/weixin_base.aspx?id=x")]
        [InlineData("/weixin_xinwen.aspx?id=1;")]
        [InlineData("/weixin_class.aspx?id=x")]
        public void BadOrMissingIdRedirectsHome(string path)
        {
            using (var response = Site.Send(path))
            {
                Assert.Equal(302, (int)response.StatusCode);
                Assert.Equal("/", response.Headers["Location"]);
            }
        }

        [Fact]
        public void DetailShowsTheCompanyAndOnlyItsArticles()
        {
            string html = Site.Get("/detail.aspx?id=1");
            Assert.Contains("<h1>晨光科技</h1>", html);
            Assert.Contains("科技周报第一期", html);
            // An article of another company must not appear on company 1's page.
            Assert.DoesNotContain("云计算入门", html);
        }

        [Fact]
        public void SearchPagesTheCompaniesWhoseNameHoldsTheWord()
        {
            // Companies whose name holds the word are paged; 互联科技 falls to page 2, and 美食日记 lacks
            // the word.
            string first = Site.Get("/weixin_search.aspx?k=科技");
            Assert.Contains("晨光科技", first);
            Assert.Contains("科技早报", first);
            Assert.DoesNotContain("互联科技", first);
            Assert.DoesNotContain("美食日记", first);
            string second = Site.Get("/weixin_search.aspx?k=科技&page=2");
            Assert.Contains("互联科技", second);
            // Pager links URL-encode the keyword as UTF-8 in lower-case hex, so 科技 becomes
            // %e7%a7%91%e6%8a%80.
            Assert.Contains("weixin_search.aspx?k=%e7%a7%91%e6%8a%80&page=1", second);
            // A keyword with & and quotes must be HTML-encoded in the search box value and
            // URL-encoded in pager links, with + for the space.
            string quoted = Site.Get("/weixin_search.aspx?k=R%26D+%22lab%22&page=2");
            Assert.Contains("value=\"R&amp;D &quot;lab&quot;\"", quoted);
            Assert.Contains("weixin_search.aspx?k=R%26D+%22lab%22&page=1", quoted);
        }

        [Fact]
        public void SearchCollectsTheAccountsThatTheAccountSearchKnows()
        {
            // The account search results arrive later, so the page is fetched again every 500 ms
            // for up to 20 seconds; on timeout the asserts below fail on the last page.
            string html = Site.Get("/weixin_search.aspx?k=星空");
            var clock = Stopwatch.StartNew();
            while (!html.Contains("星空观测") && clock.ElapsedMilliseconds < 20000)
            {
                Thread.Sleep(500);
                html = Site.Get("/weixin_search.aspx?k=星空");
            }
            // The new company's id is read from its detail link, and then its page and its
            // uploaded image must be served.
            string id = Regex.Match(html, @"detail\.aspx\?id=(\d+)"">星空观测").Groups[1].Value;
            Assert.Contains("star_watch", html);
            Assert.Contains("天文科普", Site.Get("/detail.aspx?id=" + id));
            using (var image = Site.Send("/UploadFiles/oS103.png"))
                Assert.Equal("image/png", image.ContentType);
        }

        [Fact]
        public void ListsArePagedWithLinks()
        {
            string articles = Site.Get("/weixin_allarticle.aspx?page=2");
            Assert.Contains("手机评测：轻薄与续航", articles);
            Assert.DoesNotContain("科技周报第一期", articles);
            Assert.Contains("weixin_allarticle.aspx?page=3", articles);
            string subjects = Site.Get("/weixin_subject.aspx?page=2");
            Assert.Contains("生活专题", subjects);
            Assert.Contains("weixin_subject.aspx?page=1", subjects);
            Assert.Contains("subject_article.aspx?id=1", Site.Get("/weixin_subject.aspx"));
        }

        [Fact]
        public void SubjectArticleShowsTheArticlesOfThatSubject()
        {
            string first = Site.Get("/subject_article.aspx?id=1");
            Assert.Contains("专题：人工智能十问", first);
            Assert.DoesNotContain("专题：家常菜谱", first);
            // The first page links on to page 2 with the subject id kept.
            Assert.Contains("subject_article.aspx?id=1&page=2", first);
            Assert.Contains("专题：数码生活", Site.Get("/subject_article.aspx?id=1&page=2"));
        }

        [Fact]
        public void ClassListsTheCompaniesOfTheClassAndItsSubClasses()
        {
            // Three pages are joined because the class's companies span them; companies of its
            // sub-classes 3 and 4, as get_class lists them, must be in too.
            string all = Site.Get("/weixin_class.aspx?id=1") + Site.Get("/weixin_class.aspx?id=1&page=2") + Site.Get("/weixin_class.aspx?id=1&page=3");
            foreach (string name in new[] { "晨光科技", "云端互联", "数码前沿", "科技早报", "互联科技" })
                Assert.Contains(name, all);
            Assert.DoesNotContain("美食日记", all);
        }

        [Fact]
        public void LocalArticleUsesTheTemplate()
        {
            // A local article is rendered from its stored body through the template, with its
            // company.
            string html = Site.Get("/weixin_article.aspx?id=1");
            Assert.Contains("本地文章：人工智能的新进展正文。", html);
            Assert.Contains("晨光科技", html);
        }

        [Fact]
        public void LinkedArticleIsFetchedWithHeaderTitleAndQrImage()
        {
            // An article with a link is fetched from it. The title gets fixed suffixes, a 首页 link
            // follows the body tag whose class must be zh_CN, the image path moves under
            // /UploadFiles/, and the QR image element is dropped.
            string html = Site.Get("/weixin_article.aspx?id=2");
            Assert.Contains("<title>云计算入门-微信公众平台-微信资讯-示例门户</title>", html);
            Assert.Matches("<body [^>]*class=\"zh_CN\"><p><a href=\"/\">首页</a>", html);
            Assert.Contains("云计算把计算资源按需提供给用户", html);
            Assert.Contains("src=\"/UploadFiles/sample.png\"", html);
            Assert.DoesNotContain("js_pc_qr_code_img", html);
        }

        [Fact]
        public void ArticleSearchFiltersByClassAndTitle()
        {
            string byClass = Site.Get("/weixin_article_search.aspx?class_2=3");
            Assert.Contains("云计算入门", byClass);
            Assert.DoesNotContain("红烧肉的做法", byClass);
            string byTitle = Site.Get("/weixin_article_search.aspx?title=红烧");
            Assert.Contains("红烧肉的做法", byTitle);
            Assert.DoesNotContain("云计算入门", byTitle);
            // Both filters empty gives the back-navigating alert; class 2 is expected to have no
            // articles; pager links carry the title URL-encoded with class_2 empty.
            Assert.Contains("window.history.go(-1)", Site.Get("/weixin_article_search.aspx?class_2=&title="));
            Assert.DoesNotContain("weixin_article.aspx?id=", Site.Get("/weixin_article_search.aspx?class_2=2"));
            Assert.Contains("weixin_article_search.aspx?title=R%26D&class_2=&page=1", Site.Get("/weixin_article_search.aspx?title=R%26D&page=2"));
        }

        [Fact]
        public void BaseAndNewsShowTheirRecord()
        {
            Assert.Contains("联系方式", Site.Get("/weixin_base.aspx?id=2"));
            string news = Site.Get("/weixin_xinwen.aspx?id=4");
            Assert.Contains("<h1>红烧肉的做法</h1>", news);
            Assert.Contains("美食日记", news);
        }

        [Fact]
        public void VisitedCountsOneVisitAndIgnoresUnknownCodes()
        {
            // Only the difference is checked, so earlier runs don't matter; an unknown code
            // returns an empty body and must not count.
            int before = Visits();
            Assert.Equal("", Site.Get("/js/visited.aspx?id=nobody_here"));
            Site.Get("/js/visited.aspx?id=meishi_riji");
            Assert.Equal(before + 1, Visits());
        }

        private static int Visits()
        {
            // An unmatched page leaves the group empty, and int.Parse then throws instead of
            // returning a count.
            return int.Parse(Regex.Match(Site.Get("/detail.aspx?id=4"), @"访问：(\d+)").Groups[1].Value);
        }

        [Fact]
        public void GetCompanyFiltersByClassAndTitle()
        {
            // The answer is option tags valued by account code; no match gives plain text instead.
            string byClass = Site.Get("/js/get_company.aspx?m_classid=1");
            Assert.Contains("value=\"oC001\"", byClass);
            Assert.Contains("value=\"oC006\"", byClass);
            Assert.DoesNotContain("oC007", byClass);
            string byTitle = Site.Get("/js/get_company.aspx?m_title=互联");
            Assert.Contains(">云端互联<", byTitle);
            Assert.Contains(">互联科技<", byTitle);
            Assert.DoesNotContain("晨光科技", byTitle);
            Assert.Equal("未查询到匹配微信号", Site.Get("/js/get_company.aspx?m_title=zzz"));
        }

        [Fact]
        public void GetClassListsTheSubClasses()
        {
            // Sub-classes come back as bare option tags; with no id the body is empty.
            Assert.Equal("<option value=\"3\">互联网</option><option value=\"4\">数码</option>", Site.Get("/js/get_class.aspx?id=1"));
            Assert.Equal("", Site.Get("/js/get_class.aspx"));
        }
    }
}
