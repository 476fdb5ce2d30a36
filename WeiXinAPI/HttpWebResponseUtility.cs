using System.Configuration;
using System.Net;

namespace WeiXinAPI
{
    /// <summary>
    /// Outgoing requests: a GET helper, and the appSettings value OutsideUrl (read once) that, when
    /// set, replaces the scheme and host of every WeChat and Baidu address (unset, they stay as written).
    /// </summary>
    public class HttpWebResponseUtility
    {
        private static readonly string[] Hosts = { "https://api.weixin.qq.com", "http://file.api.weixin.qq.com", "https://file.api.weixin.qq.com", "https://mp.weixin.qq.com", "http://api.map.baidu.com" };

        private static readonly string Outside = ConfigurationManager.AppSettings["OutsideUrl"];

        public static string MapUrl(string url)
        {
            if (string.IsNullOrEmpty(Outside) || url == null) return url;
            foreach (string host in Hosts)
            {
                if (url.Trim().StartsWith(host + "/")) return Outside.TrimEnd('/') + url.Trim().Substring(host.Length);
            }
            return url;
        }

        /// <summary>
        /// GET请求，返回HttpWebResponse
        /// </summary>
        public static HttpWebResponse CreateGetHttpResponse(string url, int timeout, string userAgent, CookieCollection cookies)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(MapUrl(url));
            request.Method = "GET";
            if (timeout > 0) request.Timeout = timeout;
            if (!string.IsNullOrEmpty(userAgent)) request.UserAgent = userAgent;
            if (cookies != null)
            {
                request.CookieContainer = new CookieContainer();
                request.CookieContainer.Add(cookies);
            }
            return (HttpWebResponse)request.GetResponse();
        }
    }
}
