/*
 * Serves one page of the make_default.html listing through Main.Get_page, taking the page number
 * from the query string and defaulting to 1.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using belnovel;
using System.Data.SqlClient;

public partial class cms_manager_make_html_M_default : System.Web.UI.Page
{
    Main make_htm = new Main();
    protected void Page_Load(object sender, EventArgs e)
    {
        string page;
        page = Request.QueryString["page"];
        // Any page value that isNumber rejects becomes "1", so Convert.ToInt32 below only sees
        // values isNumber accepted.
        if (!belnovel.Main.isNumber(new string[] { page }))
        {
            page = "1";
        }
        int Thispage = 1;
        if (page != "" && page != null)
        {
            Thispage = Convert.ToInt32(page);
        }
        Response.Write(make_htm.Get_page(Server.MapPath(Main.Read_setting(1)) + "make_default.html", "", Thispage, "m_default.aspx?page="));

    }
}
