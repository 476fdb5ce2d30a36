/*
 * Drives the manager pages of the running site through Site.Get and checks their HTML against the
 * sample data; rejected input must return nothing but the Alert script. Two tests change the
 * checkout: one deletes and regenerates web/html, the other rewrites web/cms_manager/setting.ini
 * through the settings form and restores it, checked byte for byte.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The manager pages (cms_manager/make_html, cms_manager/Model) on the started site, from the sample data.</summary>
    public class ManagerTests
    {
        /// <summary>
        /// Path prefixes and a cookie value; admin=admin is expected to open every g_web table used
        /// here, admin=editor only some of them.
        /// </summary>
        const string Make = "/cms_manager/make_html/", Model = "/cms_manager/Model/", Admin = "admin=admin";

        /// <summary>The site root (web/) of this checkout, found upwards from the test dll.</summary>
        static readonly string Root = FindRoot();

        /// <summary>
        /// Walks up from the test dll's folder and returns the web folder of the first ancestor
        /// holding web/cms_manager/setting.ini.
        /// </summary>
        static string FindRoot()
        {
            for (var d = new DirectoryInfo(Path.GetDirectoryName(typeof(ManagerTests).Assembly.Location)); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "web/cms_manager/setting.ini"))) return Path.Combine(d.FullName, "web");
            // Reaching the filesystem root throws, and any test that reads Root then fails with a
            // type initialisation error.
            throw new DirectoryNotFoundException("web/ above " + typeof(ManagerTests).Assembly.Location);
        }

        /// <summary>
        /// The whole body expected for a rejected request; tests compare it with Assert.Equal, so
        /// the page must send nothing besides this script.
        /// </summary>
        static string Alert(string text) => "<script>alert('" + text + "');window.history.go(-1);</script>";

        static void Shows(string html, string yes, string no)
        {
            Assert.Contains(yes, html);
            Assert.DoesNotContain(no, html);
        }

        [Fact]
        public void TaskListsArePagedWithAFormPostingToManual()
        {
            // Page 1 should wrap the rows in a form posting to m_manual.aspx, with one checkbox
            // named id per task, and leave 公司页 to page 2.
            string first = Site.Get(Make + "m_default.aspx?page=1");
            Assert.Contains("<form method=\"post\" action=\"m_manual.aspx\">", first);
            Shows(first, "<input type=\"checkbox\" name=\"id\" value=\"2\">", "公司页");
            Assert.Contains("<a href=\"m_default.aspx?page=2\">2</a>", first);
            Assert.Contains("<td>公司页</td>", Site.Get(Make + "m_default.aspx?page=2"));
            string bind = Site.Get(Make + "m_bind.aspx?page=1");
            Assert.Contains("<td>首页</td><td>html/index.html</td><td>3 公司页</td>", bind);
            Assert.Contains("<a href=\"m_bind.aspx?page=2\">2</a>", bind);
        }

        [Fact]
        public void AddFormsAndEditFormsFilledFromTheTask()
        {
            // Empty add forms carry inputs without a value; edit forms carry the stored values
            // HTML-encoded, so the quotes of where a_link='' come back as &#39;.
            Assert.Contains("<input name=\"m_where\">", Site.Get(Make + "m_add.aspx"));
            Assert.Contains("<input name=\"m_makeUrl\">", Site.Get(Make + "m_dadd.aspx"));
            string update = Site.Get(Make + "m_update.aspx?id=2");
            Assert.Contains("<input name=\"m_name\" value=\"文章页\">", update);
            Assert.Contains("<input name=\"m_where\" value=\"where a_link=&#39;&#39;\">", update);
            Assert.Contains("<input name=\"m_classid\" value=\"3\">", Site.Get(Make + "m_dupdate.aspx?id=1"));
        }

        [Fact]
        public void BadIdOrTableGivesOnlyTheAlert()
        {
            // A missing, empty or non-numeric id, or one with trailing characters such as 1x, must
            // yield only the alert.
            foreach (string path in new[] { "m_update.aspx?id=x", "m_dupdate.aspx" })
                Assert.Equal(Alert("错误，ID为空或不是数字！"), Site.Get(Make + path));
            foreach (string path in new[] { "g_model_upd.aspx?id=", "g_model_view.aspx?id=1x" })
                Assert.Equal(Alert("错误，ID为空或不是数字！"), Site.Get(Model + path));
            // A t that isn't a plain word, such as x-y, gets the no-content alert even when a
            // valid id is given.
            foreach (string path in new[] { "g_model.aspx?t=x-y", "g_model_add.aspx?t=x-y", "g_model_upd.aspx?id=1&t=x-y" })
                Assert.Equal(Alert("没有内容  ，或者传入的Url有误！"), Site.Get(Model + path));
            // g_web checks the right on t first: no manager has one on a t that isn't a word
            Assert.Equal(Alert("没有权限！"), Site.Get(Model + "g_web.aspx?t=x-y", null, Admin));
        }

        [Fact]
        public void ManualMakesTheChosenAndBoundTasksFiles()
        {
            Assert.Equal("没有选择任何项！", Site.Get(Make + "m_manual.aspx", ""));
            string html = Path.Combine(Root, "html");
            // Removing the output folder first lets the File.Exists checks see only what this run
            // writes.
            if (Directory.Exists(html)) Directory.Delete(html, true);
            // task 1: single page, bound to task 3 (companies, "@" = first column); task 2: articles by "@a_id"
            Assert.Equal("ok", Site.Get(Make + "m_manual.aspx", "id=1&id=2"));
            Assert.Contains("人工智能的新进展", File.ReadAllText(Path.Combine(html, "index.html")));
            Assert.Contains("<h1>晨光科技</h1>", File.ReadAllText(Path.Combine(html, "company/1.html")));
            Assert.False(File.Exists(Path.Combine(html, "company/5.html")));   // c_openid is null
            Assert.Contains("<h1>手机评测：轻薄与续航</h1>", File.ReadAllText(Path.Combine(html, "news/3.html")));
            Assert.False(File.Exists(Path.Combine(html, "news/2.html")));      // a_link is not empty
        }

        [Fact]
        public void ModelPagesShowTheModelRows()
        {
            // Page 2 of the g_article rows should show 链接 but not 标题; the pager links page 1 with
            // t kept and bolds page 2.
            string list = Site.Get(Model + "g_model.aspx?t=g_article&page=2");
            Shows(list, "<td>链接</td>", "<td>标题</td>");
            Shows(list, "<a href=\"g_model.aspx?t=g_article&page=1\">1</a> <b>2</b>", "<td>名称</td>");
            Assert.Contains("<td>地址</td>", Site.Get(Model + "g_model.aspx?page=3"));
            Assert.Contains("<input name=\"m_table\" value=\"g_company\">", Site.Get(Model + "g_model_add.aspx?t=g_company"));
            Assert.Contains("<input name=\"m_field\" value=\"c_name\">", Site.Get(Model + "g_model_upd.aspx?id=4&t=g_company"));
            Assert.Contains("<p>字段：a_content</p>", Site.Get(Model + "g_model_view.aspx?id=2"));
        }

        [Fact]
        public void WebListsEachTableWithItsFilters()
        {
            // q is appended raw, so filters ride along as extra query parameters.
            Func<string, string> web = q => Site.Get(Model + "g_web.aspx?t=" + q, null, Admin);
            Shows(web("g_base&n=2"), "<h1>联系方式</h1>", "<h1>关于我们</h1>");
            Shows(web("g_article&s_title=评测&s_hot=1&s_code=shuma"), "<td>手机评测：轻薄与续航</td>", "人工智能");
            Shows(web("g_article&page=2"), "<td>科技周报第一期</td>", "<td>人工智能的新进展</td>");
            Shows(web("g_article_subject&s_title=云&s_hot=0&s_code=yunduan"), "<td>科技专题</td><td>专题：云上的未来</td>", "十问");
            Shows(web("g_company&s_class=1&s_add=北京&s_hot=1&s_title=晨光，科技"), "<td>晨光科技</td>", "云端互联");
            Shows(web("g_company_1&s_class=1&s_add=深圳&s_title=数码"), "<td>数码前沿</td>", "晨光科技");
            string others = web("g_company_2&s_add=市");
            Shows(others, "<td>云端互联</td>", "晨光科技");
            // Pager links repeat every filter, empty ones included, so s_class, s_title and n stay
            // blank beside s_add=市.
            Assert.Contains("<a href=\"g_web.aspx?t=g_company_2&s_class=&s_add=市&s_title=&n=&page=2\">2</a>", others);
        }

        [Fact]
        public void WebListNeedsTheManagersRightOnTheTable()
        {
            // Rights are per manager and table: editor is refused g_company but sees g_article,
            // and a request with no cookie is refused.
            Assert.Equal(Alert("没有权限！"), Site.Get(Model + "g_web.aspx?t=g_company", null, "admin=editor"));
            Assert.Contains("<td>人工智能的新进展</td>", Site.Get(Model + "g_web.aspx?t=g_article", null, "admin=editor"));
            Assert.Equal(Alert("没有权限！"), Site.Get(Model + "g_web.aspx?t=g_article"));
        }

        /// <summary>Posts the form of the settings page back with Submit, one field changed.</summary>
        static string Submit(string page, string name, string value)
        {
            // Rebuilds the form from every input tag. Name and value are cut out by regex, values
            // are HTML-decoded as a browser would send them and then URL-escaped, and only the
            // field called name gets the new value; e.g. a&amp;b is posted as a%26b.
            var fields = Regex.Matches(page, "<input [^>]*>").Cast<Match>()
                .Select(m => new { n = Regex.Match(m.Value, "name=\"(.*?)\"").Groups[1].Value, v = Regex.Match(m.Value, "value=\"(.*?)\"").Groups[1].Value })
                .Select(f => f.n + "=" + Uri.EscapeDataString(f.n == name ? value : WebUtility.HtmlDecode(f.v)));
            // The data type lives in a select, so it is read from the option marked selected,
            // which must come before value in the markup.
            string type = Regex.Match(page, "selected=\"selected\" value=\"(.*?)\"").Groups[1].Value;
            return Site.Get(Model + "g_setting.aspx", string.Join("&", fields) + "&data_type=" + type);
        }

        [Fact]
        public void SettingShowsWritesAndAppliesTheIniValues()
        {
            // Kept as bytes so both the refused submit and the final restore can be checked to
            // leave the file unchanged.
            string ini = Path.Combine(Root, "cms_manager/setting.ini");
            byte[] old = File.ReadAllBytes(ini);
            string page = Site.Get(Model + "g_setting.aspx");
            Assert.Contains("value=\"Host=127.0.0.1;Port=5433;Database=backend;Username=postgres\" name=\"data_value\"", page);
            Assert.Contains("<option selected=\"selected\" value=\"Npgsql\">", page);
            Assert.Contains("value=\"/cms_manager/template/\" name=\"manage_template\"", page);
            Assert.Contains("value=\"/template/\" name=\"template\"", page);

            Assert.Contains(Alert("请把内容填写完整"), Submit(page, "data_value", ""));
            Assert.Equal(old, File.ReadAllBytes(ini));
            // The finally restores the template path even if an assert fails; with the wrong path
            // m_add stops rendering its template for later tests.
            try
            {
                Assert.Contains("<script>alert('设置成功');", Submit(page, "manage_template", "/cms_manager/none/"));
                // manage_template is stored under the key Data_url, on its own line.
                Assert.Contains("\nData_url=/cms_manager/none/\n", File.ReadAllText(ini));
                Assert.DoesNotContain("添加列表任务", Site.Get(Make + "m_add.aspx"));   // the manager templates are looked for there at once
            }
            finally
            {
                Assert.Contains("<script>alert('设置成功');", Submit(page, "manage_template", "/cms_manager/template/"));
            }
            Assert.Equal(old, File.ReadAllBytes(ini));
            Assert.Contains("添加列表任务", Site.Get(Make + "m_add.aspx"));
        }
    }
}
