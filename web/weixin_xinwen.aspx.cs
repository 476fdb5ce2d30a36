/*
 * Shows a news page for a numeric id, and redirects to the site root when the id is missing or not
 * an integer.
 */
using System;
using System.Web.UI;
using belnovel;

public class weixin_xinwen : Page
{
    private Main make_htm = new Main();

    protected void Page_Load(object sender, EventArgs e)
    {
        string id = Request.Params["id"];
        if (string.IsNullOrEmpty(id))
        {
            // A Redirect with only a URL ends the response, so execution stops here.
            Response.Redirect("/");
        }
        int number = 0;
        if (!int.TryParse(id, out number))
        {
            Response.Redirect("/");
            return;
        }
        Response.Write(make_htm.Get_html(Server.MapPath("template/news.html"), "[id]", id));
    }
}
