/*
 * Shows one article by numeric id. It reads the article row, and when the row has an external link
 * it fetches that page, splices in a local header, retitles the page and swaps in a QR code image.
 * When there is no link, it renders the local article template instead. A missing id, or an id
 * with no matching row, writes nothing.
 */
using System;
using System.Data;
using System.Web.UI;
using belnovel;

public class weixin_article : Page
{
    private Main make_htm = new Main();

    protected void Page_Load(object sender, EventArgs e)
    {
        string id = Request.Params["id"];
        if (!string.IsNullOrEmpty(id))
        {
            int articleId = 0;
            if (!int.TryParse(id, out articleId))
            {
                Response.Redirect("/");
                return;
            }
            // articleId is the parsed integer, so only digits reach the SQL text.
            DataTable table = MakehtmlSQL.Query("select a_id,a_link,a_title,a_code,a_content from g_article where a_id=" + articleId).Tables[0];
            if (table.Rows.Count > 0)
            {
                string link = table.Rows[0]["a_link"].ToString();
                if (!string.IsNullOrEmpty(link))
                {
                    string header = make_htm.Get_html(Server.MapPath("template/get_url.html"));
                    string html = collection.GetPageUTF8_e(link);
                    string codeImage = "http://www.portal.example/UploadFiles/2310115872871.jpg";
                    // Quotes in a_code are doubled to keep the string literal closed, and when no
                    // company matches, the default image is kept.
                    object image = MakehtmlSQL.Query_object("select c_codeimg from g_company where c_openid='" + table.Rows[0]["a_code"].ToString().Replace("'", "''") + "'");
                    if (image != null)
                    {
                        codeImage = image.ToString();
                    }
                    string bodyAttributes = collection.StripHT(collection.StripGet(html, "<body(.+?)>", 1, 0));
                    html = html.Replace("<body" + bodyAttributes + ">", "<body " + bodyAttributes + ">" + header);
                    string title = collection.StripHT(collection.StripGet(html, "<title>(.+?)</title>", 1, 0));
                    // Replace throws on an empty search string, which is why the title is checked
                    // first; a non-empty title is replaced everywhere it occurs in the page, not
                    // only inside the title tag.
                    if (title != "")
                    {
                        html = html.Replace(title, table.Rows[0]["a_title"] + "-微信公众平台-微信资讯-示例门户");
                    }
                    html = html.Replace("id=\"js_pc_qr_code_img\"", "src=\"" + codeImage + "\"");
                    Response.Write(html);
                    return;
                }
                Response.Write(make_htm.Get_html(Server.MapPath("template/localarticle.html"), "[id]", table.Rows[0]["a_id"].ToString()));
            }
        }
    }
}
