// Stand-in for the outside servers that the site and WeiXinAPI call, on http://127.0.0.1:8090/:
// WeChat's server API and Baidu's coordinate conversion (WeiXin.cs), the WeChat article pages that
// g_article.a_link points to (/mp/<name>, from data/mp/) and the account search page that
// collection.get_collection reads (/weixin?query=<word>, from data/accounts.txt, with QR images at /qr/).
using System.Net;
using System.Text;

var listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:8090/");
listener.Start();
Console.WriteLine("stand-in server on http://127.0.0.1:8090/");
while (true)
{
    var context = listener.GetContext();
    ThreadPool.QueueUserWorkItem(_ => Serve(context));
}

static void Serve(HttpListenerContext context)
{
    try
    {
        if (!WeiXinStub.Handle(context) && !Pages.Handle(context))
        {
            context.Response.StatusCode = 404;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine(e);
        context.Response.StatusCode = 500;
    }
    context.Response.Close();
}

static class Pages
{
    static readonly string Data = Path.Combine(AppContext.BaseDirectory, "data");

    public static bool Handle(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath;
        if (path.StartsWith("/mp/") && File.Exists(Path.Combine(Data, "mp", Path.GetFileName(path) + ".html")))
        {
            Write(context, "text/html; charset=utf-8", File.ReadAllBytes(Path.Combine(Data, "mp", Path.GetFileName(path) + ".html")));
        }
        else if (path.StartsWith("/qr/"))
        {
            // Every /qr/ path gets the same image, unlike the real search page, where each account
            // has its own code.
            Write(context, "image/png", File.ReadAllBytes(Path.Combine(Data, "qr.png")));
        }
        else if (path == "/weixin")
        {
            string word = context.Request.QueryString["query"] ?? "";
            var html = new StringBuilder("<html><head><meta charset=\"utf-8\"><title>公众号搜索</title></head><body><ul>");
            foreach (string line in File.ReadAllLines(Path.Combine(Data, "accounts.txt")))
            {
                string[] a = line.Split('\t');
                if (word != "" && (a[0].Contains(word) || a[3].Contains(word)))
                {
                    html.Append($"<li class=\"account\"><img src=\"/qr/{a[2]}.png\"><h3>{WebUtility.HtmlEncode(a[0])}</h3><span class=\"code\">{WebUtility.HtmlEncode(a[1])}</span><i data-openid=\"{a[2]}\"></i><p class=\"des\">{WebUtility.HtmlEncode(a[3])}</p></li>");
                }
            }
            Write(context, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(html.Append("</ul></body></html>").ToString()));
        }
        else
        {
            return false;
        }
        return true;
    }

    public static void Write(HttpListenerContext context, string type, byte[] body)
    {
        context.Response.ContentType = type;
        context.Response.ContentLength64 = body.Length;
        context.Response.OutputStream.Write(body);
    }
}
