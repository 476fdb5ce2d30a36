using System.Web;

namespace ASP
{
    /// <summary>
    /// 网站的应用程序类（ASP.NET 由 Global.asax 生成的类）
    /// </summary>
    public class global_asax : HttpApplication
    {
    }
}
