/*
 * Writes the g_model_add.html template with [table] replaced by t. A non-empty t that holds
 * anything other than word characters gets an error alert instead.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using belnovel;

public partial class g_model_add : System.Web.UI.Page
{
    Main make_htm = new Main();
    protected void Page_Load(object sender, EventArgs e)
    {
        string t = Request.Params["t"];
        if (!string.IsNullOrEmpty(t) && !Regex.IsMatch(t, @"^\w+$")) {
            Response.Write(Main.alert_text(4, "没有内容  ，或者传入的Url有误！", ""));
            return;
        }
        // A null or empty t gets past the check above and is passed on unchanged.
        Response.Write(make_htm.Get_html(Server.MapPath(Main.Read_setting(1)) + "g_model_add.html", "[table]", t));
    }
}
