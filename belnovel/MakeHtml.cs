/*
 * Turns a template file into HTML in two passes. Replace swaps literal placeholders. Render then
 * expands each [list] block by running its SQL through MakehtmlSQL.Query and repeating the block's
 * body once per row. Get_html renders without paging, Get_page pages the first sized list, and
 * Make_page writes Get_html's result to a file.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace belnovel
{
    /// <summary>
    /// 模板引擎：先按“|”分隔的名称和值替换占位符，再把 [list sql="…" size="n"]…[field:列名]…[/list] 换成查询结果，
    /// 分页时 [pages] 换成页码链接（链接前缀加页码）
    /// </summary>
    public class MakeHtml
    {
        private static readonly Regex ListTag = new Regex("\\[list sql=\"(.*?)\"(?: size=\"(\\d*)\")?\\](.*?)\\[/list\\]", RegexOptions.Singleline);
        private static readonly Regex FieldTag = new Regex("\\[field:(\\w+)\\]");

        public string Get_html(string path)
        {
            return Get_html(path, "", "");
        }

        public string Get_html(string path, string names, string values)
        {
            return Render(Replace(File.ReadAllText(path, Encoding.UTF8), names, values), "", 0, null);
        }

        public string Get_page(string path, string size, int page, string url)
        {
            return Get_page(path, "", "", size, page, url);
        }

        public string Get_page(string path, string names, string values, string size, int page, string url)
        {
            // Page numbers below 1 become 1, so Get_page always pages. Get_html passes 0, which
            // means no paging and an empty [pages].
            return Render(Replace(File.ReadAllText(path, Encoding.UTF8), names, values), size, Math.Max(page, 1), url);
        }

        public void Make_page(string template, string output)
        {
            Make_page(template, output, "", "");
        }

        public void Make_page(string template, string output, string names, string values)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(output));
            File.WriteAllText(output, Get_html(template, names, values), new UTF8Encoding(false));
        }

        private static string Replace(string html, string names, string values)
        {
            string[] name = (names ?? "").Split('|');
            string[] value = (values ?? "").Split('|');
            // Names and values pair by position up to the shorter list and are applied in order,
            // so a later name can rewrite an earlier value. With names "{a}|x" and values "x1|y",
            // {a} becomes x1 and then y1.
            for (int i = 0; i < name.Length && i < value.Length; i++)
            {
                if (name[i] != "")
                {
                    html = html.Replace(name[i], value[i]);
                }
            }
            return html;
        }

        /// <summary>
        /// 第一个列表在 page 大于0时分页：size 为空时用模板自己的 size
        /// </summary>
        private static string Render(string html, string size, int page, string url)
        {
            // pages stays 0 until a list is paged, so it also marks paging as used up. A list with
            // no size (take 0) is not paged and leaves paging to the next list.
            int pages = 0;
            html = ListTag.Replace(html, delegate (Match m)
            {
                DataTable table = MakehtmlSQL.Query(m.Groups[1].Value).Tables[0];
                int take = int.Parse(size != "" && page > 0 && pages == 0 ? size : (m.Groups[2].Value == "" ? "0" : m.Groups[2].Value));
                int skip = 0;
                if (page > 0 && pages == 0 && take > 0)
                {
                    // For 23 rows, take 10 and page 3: pages = 32/10 = 3 and skip = 20, giving
                    // rows 20 to 22. Page 5 is held to 3, and an empty table still gives one page.
                    pages = Math.Max((table.Rows.Count + take - 1) / take, 1);
                    skip = (Math.Min(page, pages) - 1) * take;
                }
                StringBuilder list = new StringBuilder();
                for (int i = skip; i < table.Rows.Count && (take == 0 || i < skip + take); i++)
                {
                    DataRow row = table.Rows[i];
                    list.Append(FieldTag.Replace(m.Groups[3].Value, f => table.Columns.Contains(f.Groups[1].Value) ? HttpUtility.HtmlEncode(Convert.ToString(row[f.Groups[1].Value])) : ""));
                }
                return list.ToString();
            });
            StringBuilder links = new StringBuilder();
            for (int i = 1; i <= pages; i++)
            {
                // Only a link number equal to page is bold, so a page clamped above the last shows
                // no bold number.
                links.Append(i == page ? "<b>" + i + "</b> " : "<a href=\"" + url + i + "\">" + i + "</a> ");
            }
            return html.Replace("[pages]", links.ToString());
        }
    }
}
