/*
 * Shows the paged list of subjects through Main.Get_page, with an always-true where clause.
 */
using System;
using System.Web.UI;
using belnovel;

public class weixin_subject : Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Main main = new Main();
        string pageParam = Request.Params["page"];
        string where = "1=1";
        int page = 1;
        // A bad or overflowing page value is swallowed by the empty catch, which leaves page 1.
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
        Response.Write(main.Get_page(Server.MapPath("/Template/weixin_subject.html"), "[where]", where, "", page, "weixin_subject.aspx?page="));
    }
}
