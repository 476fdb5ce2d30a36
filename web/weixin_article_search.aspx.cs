/*
 * Searches articles by a category, a title keyword, or both, and builds a where clause for
 * Main.Get_page; with neither, it writes a script that shows an alert and steps back in history.
 */
using System;
using System.Web.UI;
using belnovel;

public class weixin_article_search : Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string classId = Request["class_2"];
        string title = Request["title"];
        if (string.IsNullOrEmpty(classId) && string.IsNullOrEmpty(title))
        {
            Response.Write("<script>alert('请选择分类或者选择关键词');window.history.go(-1);</script>");
            return;
        }
        Main main = new Main();
        string pageParam = Request.Params["page"];
        string where = "1=1";
        if (!string.IsNullOrEmpty(classId))
        {
            int classNumber;
            // A non-numeric category is ignored. A numeric one is mapped to a company openid, and
            // an unknown category adds 1=0 so that no rows match.
            if (int.TryParse(classId, out classNumber))
            {
                object openId = MakehtmlSQL.Query_object("select c_openid from g_company where c_classid=" + classNumber);
                if (openId != null)
                {
                    where = where + " and a_code='" + openId.ToString().Replace("'", "''") + "'";
                }
                else
                {
                    where = where + " and 1=0";
                }
            }
        }
        // Doubling quotes keeps the literal closed, so O'Neil becomes like '%O''Neil%'.
        if (!string.IsNullOrEmpty(title))
        {
            where = where + " and a_title like '%" + title.Replace("'", "''") + "%'";
        }
        int page = 1;
        if (pageParam != "" && pageParam != null)
        {
            try
            {
                page = Convert.ToInt32(pageParam);
            }
            catch
            {
            }
        }
        // The paging link carries both filters, URL-encoded, so later pages keep the same search.
        Response.Write(main.Get_page(Server.MapPath("/Template/all_article.html"), "[where]", where, "", page, "weixin_article_search.aspx?title=" + Server.UrlEncode(title) + "&class_2=" + Server.UrlEncode(classId) + "&page="));
    }
}
