/*
 * Searches companies by a name keyword and shows the results in pages. It also starts
 * collection.get_collection on a new thread, passing it the keyword and the site root path.
 */
using System;
using System.Threading;
using System.Web.UI;
using belnovel;

public class Search : Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Main main = new Main();
        string keyword = Request.Params["k"];
        string pageParam = Request.Params["page"];
        string where = "";
        int page = 1;
        if (keyword == "" || keyword == null)
        {
            // Redirect with only a URL ends the response, so a missing keyword stops the request
            // here.
            Response.Redirect("/");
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
        where = "c_name like '%" + (keyword ?? "").Replace("'", "''") + "%'";
        Thread thread = new Thread(collection.get_collection);
        collection.Itemclass item = new collection.Itemclass();
        item.key_word = keyword;
        item.path = Server.MapPath("/");
        // The thread is not joined, so the page renders without waiting for collection to finish.
        thread.Start(item);
        Response.Write(main.Get_page(Server.MapPath("/Template/search.html"), "[where]|[k]", where + "|" + Server.HtmlEncode(keyword), "", page, "weixin_search.aspx?k=" + Server.UrlEncode(keyword) + "&page="));
    }
}
