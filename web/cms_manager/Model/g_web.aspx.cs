/*
 * Writes a paged listing for the table named by t. The search parameters are turned into a SQL
 * condition, and the template comes from g_table. Main.limit_manager runs first with the admin
 * cookie. After that the page number is set and t is checked. A switch on t adds the filters for
 * that table to p_where, and for the company tables it also adds to _p_url the query string that
 * keeps the filters across pages. Last, the template name is looked up, falling back to t, and
 * Get_page fills [table], [where] and [n].
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using belnovel;

public partial class g_web : System.Web.UI.Page
{
    Main make_htm = new Main();

    /// <summary>
    /// Doubles single quotes so that a value can sit inside a quoted SQL literal, for example
    /// O'Brien becomes O''Brien. A null value comes back as null.
    /// </summary>
    private static string Sql_text(string s)
    {
        return s == null ? null : s.Replace("'", "''");
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        string page = Request.Params["page"];
        string t = Request.Params["t"];
        string n = Request.Params["n"];
        // Starting from the always-true "1=1" lets every filter be added with a leading "and",
        // whether or not others came first.
        string p_where = "1=1";
        // This runs before t is checked. When there is no admin cookie, null is passed.
        Main.limit_manager("1", Request.Cookies["admin"]?.Value, t);
        if (!Main.isNumber(page)) { page = "1"; }   //如果page不是数字则返回第一页
        int page_newstitle = 1;
        if (page != "" && page != null)
        { // 判断是否传入此项参数
            page_newstitle = Convert.ToInt32(page);
        }
        // Here t is required, unlike the model pages, and it must be only word characters.
        if (string.IsNullOrEmpty(t) || !Regex.IsMatch(t, @"^\w+$")) {
            Response.Write(Main.alert_text(4, "没有内容  ，或者传入的Url有误！", ""));
            return;
        }

        // Only the three company cases set _p_url. For the other tables the paging links lose the
        // search filters.
        string _p_url = "";
        switch (t) { 
            case "g_base":
                int b_id;
                // When n is missing or not numeric, TryParse leaves b_id at 0, so the condition
                // becomes b_id=0.
                int.TryParse(n, out b_id);
                p_where = "b_id=" + b_id;
                break;
            case "g_article":
                string s_title = Request.Params["s_title"];
                string s_code = Request.Params["s_code"];
                string s_hot = Request.Params["s_hot"];
                if (!string.IsNullOrEmpty(s_title))
                {
                    p_where = p_where + " and a_title like '%"+Sql_text(s_title)+"%'";
                }
                
                if (!string.IsNullOrEmpty(s_hot))
                {
                    p_where = p_where + " and a_hot='"+Sql_text(s_hot)+"'";
                }
                if (!string.IsNullOrEmpty(s_code)) {
                    // The s_code text is matched against company names or codes, and the c_openid
                    // that comes back is used as the a_code filter. When the lookup gives null, no
                    // a_code condition is added.
                    object openid =  belnovel.MakehtmlSQL.Query_object("select c_openid from g_company where (c_name like '%" + Sql_text(s_code) + "%') or (c_code like '%" + Sql_text(s_code) + "%')");
                    if (openid != null) {
                        p_where = p_where + " and a_code='"+openid+"'";
                    }

                }
                break;
            // This case applies the same three filters as g_article.
            case "g_article_subject":
                string s_title1 = Request.Params["s_title"];
                string s_code1 = Request.Params["s_code"];
                string s_hot1 = Request.Params["s_hot"];
                if (!string.IsNullOrEmpty(s_title1))
                {
                    p_where = p_where + " and a_title like '%" + Sql_text(s_title1) + "%'";
                }

                if (!string.IsNullOrEmpty(s_hot1))
                {
                    p_where = p_where + " and a_hot='" + Sql_text(s_hot1) + "'";
                }
                if (!string.IsNullOrEmpty(s_code1))
                {
                    object openid = belnovel.MakehtmlSQL.Query_object("select c_openid from g_company where (c_name like '%" + Sql_text(s_code1) + "%') or (c_code like '%" + Sql_text(s_code1) + "%')");
                    if (openid != null)
                    {
                        p_where = p_where + " and a_code='" + openid + "'";
                    }

                }
                break;
            case "g_company":
                string s_class = Request.Params["s_class"];
                string s_add = Request.Params["s_add"];
                string s_title_c = Request.Params["s_title"];
                string s_hot_c = Request.Params["s_hot"];
                if (!string.IsNullOrEmpty(s_class))
                {
                    // Main.get_class returns condition text that is added after "and" as it
                    // stands.
                    p_where = p_where + " and " + Main.get_class(s_class);

                }
                if (!string.IsNullOrEmpty(s_add))
                {
                    p_where = p_where + " and " + Main.get_add(s_add);
                }
                if (!string.IsNullOrEmpty(s_hot_c))
                {
                    p_where = p_where + " and c_hot='" + Sql_text(s_hot_c) + "'";
                }
                if (!string.IsNullOrEmpty(s_title_c))
                {
                    // Full-width commas become ASCII commas, so either kind splits keywords. The
                    // quotes are already doubled before the split.
                    string s_title_new = Sql_text(s_title_c).Replace("，", ",");
                    string[] ss = s_title_new.Split(',');
                    // Several keywords must all appear in the same column. For example, "a，b"
                    // gives (c_name like '%a%' and c_name like '%b%') or the same pair for c_des
                    // or for c_code. An empty piece, as in "a,", adds like '%%'.
                    if (ss.Length > 1) {
                        string s_text = "";
                        string s_text1 = "";
                        string s_text2 = "";
                        for (int i = 0; i < ss.Length; i++)
                        {
                            if (i > 0)
                            {
                                s_text = s_text + " and c_name like '%" + ss[i] + "%' ";
                                s_text1 = s_text1 + " and c_des like '%" + ss[i] + "%' ";
                                s_text2 = s_text2 + " and c_code like '%" + ss[i] + "%' ";
                            }
                            else {
                                s_text = s_text + "c_name like '%" + ss[i] + "%' ";
                                s_text1 = s_text1 + "c_des like '%" + ss[i] + "%' ";
                                s_text2 = s_text2 + "c_code like '%" + ss[i] + "%' ";
                            }
                        }
                        p_where = p_where + "and ((" + s_text + ") or (" + s_text1 + ") or (" + s_text2+ "))";
                    
                    }
                    else {
                        // A single keyword matches when it appears in any of c_name, c_des or
                        // c_code.
                        p_where = p_where + "and ((c_name like '%" + Sql_text(s_title_c) + "%') or (c_des like '%" + Sql_text(s_title_c) + "%') or (c_code like '%" + Sql_text(s_title_c) + "%'))";
                    }
                }
                // The raw values go into the paging link, and a missing parameter becomes an empty
                // string.
                _p_url = "&s_class=" + s_class + "&s_add=" + s_add + "&s_title=" + s_title_c + "&s_hot=" + s_hot_c;
                break;

            // The g_company_1 and g_company_2 cases have the same filters, without c_hot, and they
            // do not split the title on commas.
            case "g_company_1":
                string s_class_1 = Request.Params["s_class"];
                string s_add_1 = Request.Params["s_add"];
                string s_title_1 = Request.Params["s_title"];
                if (!string.IsNullOrEmpty(s_class_1))
                {
                    p_where = p_where + "and " + Main.get_class(s_class_1);

                }
                if (!string.IsNullOrEmpty(s_add_1))
                {
                    p_where = p_where + "and " + Main.get_add(s_add_1);
                }
                if (!string.IsNullOrEmpty(s_title_1))
                {
                    p_where = p_where + "and (c_name like '%" + Sql_text(s_title_1) + "%' or c_des like '%" + Sql_text(s_title_1) + "%' or c_code like '%" + Sql_text(s_title_1) + "%')";
                }
                _p_url = "&s_class=" + s_class_1 + "&s_add=" + s_add_1 + "&s_title=" + s_title_1;
                break;

            case "g_company_2":
                string s_class_2 = Request.Params["s_class"];
                string s_add_2 = Request.Params["s_add"];
                string s_title_2 = Request.Params["s_title"];
                if (!string.IsNullOrEmpty(s_class_2))
                {
                    p_where = p_where + "and " + Main.get_class(s_class_2);

                }
                if (!string.IsNullOrEmpty(s_add_2))
                {
                    p_where = p_where + "and " + Main.get_add(s_add_2);
                }
                if (!string.IsNullOrEmpty(s_title_2))
                {
                    p_where = p_where + "and (c_name like '%" + Sql_text(s_title_2) + "%' or c_des like '%" + Sql_text(s_title_2) + "%' or c_code like '%" + Sql_text(s_title_2) + "%')";
                }
                _p_url = "&s_class=" + s_class_2 + "&s_add=" + s_add_2 + "&s_title=" + s_title_2;
                break;
        }
        // When g_table has no row for t, or its t_template is null, t itself is used as the
        // template file name.
        object t_template= belnovel.MakehtmlSQL.Query_object("select t_template from g_table where t_tablename='"+Sql_text(t)+"'");
        if (t_template == null) {
            t_template = t;
        }

        // [table], [where] and [n] take t, p_where and n in that order. The paging link carries t,
        // the company filters and n.
        Response.Write(make_htm.Get_page(Server.MapPath(Main.Read_setting(1)) + t_template + ".html", "[table]|[where]|[n]", t + "|" + p_where+"|"+n, "", page_newstitle, "g_web.aspx?t=" + t + _p_url + "&n=" + n + "&page="));
    }
}
