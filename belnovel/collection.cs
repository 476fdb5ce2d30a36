/*
 * Collects public accounts from a search page. get_collection runs on a background thread and
 * hands its Itemclass to Collect. Collect fetches the results for key_word and skips accounts
 * already in g_company by openid. For each new account it downloads the QR image into UploadFiles
 * under path and inserts a row. StripGet and StripHT pull text out of the page with regular
 * expressions.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace belnovel
{
    /// <summary>
    /// 采集：读取公众号搜索页（地址由设置 OutsideUrl 指向），把 g_company 还没有的公众号和其二维码存下来
    /// </summary>
    public class collection
    {
        public class Itemclass
        {
            public string key_word;
            public string path;
        }

        /// <summary>
        /// 后台线程运行：item 为 Itemclass，path 为网站根目录
        /// </summary>
        public static void get_collection(object item)
        {
            // The parameter is typed object to fit a thread start callback. Anything other than an
            // Itemclass throws an InvalidCastException here, outside the try.
            Itemclass it = (Itemclass)item;
            try
            {
                Collect(it);
            }
            catch (Exception)
            {
                // 采集失败不影响网站：后台线程的异常会结束整个进程
            }
        }

        private static void Collect(Itemclass it)
        {
            // OutsideUrl is used as given, without the MapUrl rewrite. The page is decoded as
            // UTF-8 whatever charset it declares.
            string html = GetPageUTF8_e(ConfigurationManager.AppSettings["OutsideUrl"] + "/weixin?type=1&query=" + HttpUtility.UrlEncode(it.key_word));
            foreach (Match m in Regex.Matches(html, "<li class=\"account\">(.+?)</li>", RegexOptions.Singleline))
            {
                string block = m.Groups[1].Value;
                string openid = StripGet(block, "data-openid=\"(.+?)\"", 1, 0);
                SqlParameter[] find = { new SqlParameter("@openid", openid) };
                if (openid == "" || MakehtmlSQL.GetList("select c_id from g_company where c_openid=@openid", find).Tables[0].Rows.Count > 0)
                {
                    continue;
                }
                string image = StripGet(block, "<img src=\"(.+?)\"", 1, 0);
                string file = openid + Path.GetExtension(image);
                Directory.CreateDirectory(it.path + "UploadFiles");
                // The image is saved before the row is inserted. If the download throws, the whole
                // run ends: accounts handled earlier stay inserted and later ones are not visited.
                using (WebClient client = new WebClient())
                {
                    // A relative src resolves against OutsideUrl: with base B and src /qr/k1.png,
                    // the file is fetched from B/qr/k1.png and saved as the openid plus ".png".
                    // path must end with a separator.
                    client.DownloadFile(new Uri(new Uri(ConfigurationManager.AppSettings["OutsideUrl"]), image), Path.Combine(it.path + "UploadFiles", file));
                }
                SqlParameter[] parameters = {
                    new SqlParameter("@name", HttpUtility.HtmlDecode(StripHT(StripGet(block, "<h3>(.+?)</h3>", 1, 0)))),
                    new SqlParameter("@code", HttpUtility.HtmlDecode(StripGet(block, "<span class=\"code\">(.+?)</span>", 1, 0))),
                    new SqlParameter("@openid", openid),
                    new SqlParameter("@des", HttpUtility.HtmlDecode(StripHT(StripGet(block, "<p class=\"des\">(.+?)</p>", 1, 0)))),
                    new SqlParameter("@codeimg", "/UploadFiles/" + file) };
                MakehtmlSQL.ExecuteSql("insert into g_company (c_name,c_code,c_openid,c_des,c_codeimg,c_visited) values (@name,@code,@openid,@des,@codeimg,0)", parameters);
            }
        }

        /// <summary>
        /// GET 网页，按 UTF-8 返回内容
        /// </summary>
        public static string GetPageUTF8_e(string url)
        {
            using (WebClient client = new WebClient())
            {
                return Encoding.UTF8.GetString(client.DownloadData(url));
            }
        }

        /// <summary>
        /// 去掉 HTML 标签
        /// </summary>
        public static string StripHT(string html)
        {
            return Regex.Replace(html, "<[^>]*>", "");
        }

        /// <summary>
        /// 第 index 个匹配的第 group 组，没有时为空
        /// </summary>
        public static string StripGet(string text, string pattern, int group, int index)
        {
            MatchCollection matches = Regex.Matches(text, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // An index past the last match gives "", which Collect treats as a missing openid.
            return index < matches.Count ? matches[index].Groups[group].Value : "";
        }
    }
}
