/*
 * Writes the g_model_upd.html template with [id] and [table] filled in. The id must be a non-empty
 * number, and t, when given, must be word characters only.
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

public partial class g_model_upd : System.Web.UI.Page
{
    Main make_htm = new Main();
    protected void Page_Load(object sender, EventArgs e)
    {
        string id = Request.QueryString["id"];
        string t = Request.Params["t"];
        // The id is checked before t, so a request where both are bad shows only the ID error.
        if (id == "" || id == null || (!Main.isNumber(id))) {
            Response.Write(Main.alert_text(4, "错误，ID为空或不是数字！", ""));
        } else if (!string.IsNullOrEmpty(t) && !Regex.IsMatch(t, @"^\w+$")) {
            Response.Write(Main.alert_text(4, "没有内容  ，或者传入的Url有误！", ""));
        } else {
            // The values are joined with '|' in the same order as the placeholders, so id fills
            // [id] and t fills [table].
            Response.Write(make_htm.Get_html(Server.MapPath(Main.Read_setting(1)) + "g_model_upd.html", "[id]|[table]", id + "|" + t));
        }
    }
}
