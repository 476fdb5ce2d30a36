/*
 * Writes the make_dupdate.html template through Main.Get_html, passing the token [id] with the
 * query-string id once that id has been checked.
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

public partial class cms_manager_make_html_M_dupdate : System.Web.UI.Page
{
    Main make_htm = new Main();
    protected void Page_Load(object sender, EventArgs e)
    {
        string id;
        id = Request.QueryString["id"];
        // An empty, null or non-numeric id writes an alert with code 4 and returns, so Get_html
        // never receives it.
        if (id == "" || id == null || belnovel.Main.isNumber(new string[] { id }) == false)
        {
            Response.Write(belnovel.Main.alert_text(4, "错误，ID为空或不是数字！", ""));
            return;
        }
        Response.Write(make_htm.Get_html(Server.MapPath(Main.Read_setting(1)) + "make_dupdate.html", "[id]", id));
    }
}
