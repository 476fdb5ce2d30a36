/*
 * Writes a paged listing built from the g_model.html template, optionally limited to rows whose
 * m_table equals the t parameter. It checks t, turns the page parameter into a number, builds the
 * condition and hands all three to Main.Get_page.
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

public partial class g_model : System.Web.UI.Page
{
    Main make_htm = new Main();
    protected void Page_Load(object sender, EventArgs e)
    {
        string page = Request.Params["page"];
        string t = Request.Params["t"];
        // A t that is null or empty passes this check and lists every model, while a non-empty t
        // must contain only word characters, or an error alert is written and nothing else is
        // output.
        if (!string.IsNullOrEmpty(t) && !Regex.IsMatch(t, @"^\w+$")) {
            Response.Write(Main.alert_text(4, "没有内容  ，或者传入的Url有误！", ""));
            return;
        }
        if (!Main.isNumber(page)) { page = "1"; }   //如果page不是数字则返回第一页
        int page_newstitle = 1;
        if (page != "" && page != null)
        { // 判断是否传入此项参数
            page_newstitle = Convert.ToInt32(page);
        }
        string _pwhere = "";
        if (!string.IsNullOrEmpty(t)) {
            // Single quotes are doubled so that t fits inside the quoted literal, and when t is
            // empty the condition stays empty.
            _pwhere = "m_table = '" + t.Replace("'", "''") + "' ";
        }
        // The placeholder names and their values are both joined with '|' in the same order, so
        // [where] gets _pwhere and [table] gets t. The paging link carries t forward.
        Response.Write(make_htm.Get_page(Server.MapPath(Main.Read_setting(1)) + "g_model.html", "[where]|[table]", _pwhere + "|" + t, "", page_newstitle, "g_model.aspx?t=" + t + "&page="));
    }
}
