/*
 * Lists the articles of one class in pages: the id must be a non-empty integer, and Main.get_class
 * turns it into the where clause passed to Main.Get_page.
 */
using System;
using System.Web.UI;
using belnovel;

public class weixin_class : Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Main main = new Main();
        string id = Request.Params["id"];
        string pageParam = Request.Params["page"];
        string where = "1=2";
        int page = 1;
        if (id == "" || id == null)
        {
            Response.Redirect("/");
            return;
        }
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
        int classId = 0;
        // This check runs after the page number is parsed, so only a valid integer id reaches
        // get_class and the paging link.
        if (!int.TryParse(id, out classId))
        {
            Response.Redirect("/");
            return;
        }
        if (id != "")
        {
            where = Main.get_class(id);
        }
        // The keys and values are pipe-joined lists that pair up by position.
        Response.Write(main.Get_page(Server.MapPath("/Template/all_class.html"), "[where]|[id]", where + "|" + id, "", page, "weixin_class.aspx?id=" + id + "&page="));
    }
}
