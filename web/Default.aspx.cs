/*
 * Renders the home page by writing the output of Main.Get_html for the index template.
 */
using System;
using System.Web.UI;
using belnovel;

public class _Default : Page
{
    private Main make_htm = new Main();

    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Write(make_htm.Get_html(Server.MapPath("template/index.html")));
    }
}
