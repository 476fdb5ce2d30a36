/*
 * Lists a subject's articles in pages by passing an optional numeric subject id, a where clause
 * and a page number to Main.Get_page.
 */
using System;
using System.Web.UI;
using belnovel;

public class subject_article : Page
{
    private Main make_htm = new Main();

    protected void Page_Load(object sender, EventArgs e)
    {
        string pageParam = Request.Params["page"];
        string id = Request.Params["id"];
        string where = "1=1";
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
        int subjectId = 0;
        // An absent id passes through empty, and a present but non-numeric one redirects to the
        // root.
        if (!string.IsNullOrEmpty(id) && !int.TryParse(id, out subjectId))
        {
            Response.Redirect("/");
            return;
        }
        Response.Write(make_htm.Get_page(Server.MapPath("/Template/subject_detail.html"), "[where]|[id]", where + "|" + id, "", page, "subject_article.aspx?id=" + id + "&page="));
    }
}
