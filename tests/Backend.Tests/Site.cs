using System.IO;
using System.Net;
using System.Text;

namespace Backend.Tests
{
    /// <summary>Requests to the started site on http://127.0.0.1:8080/, without following redirects.</summary>
    public static class Site
    {
        public static HttpWebResponse Send(string path, string form = null, string cookie = null)
        {
            var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:8080" + path);
            // Redirects are kept so tests can read a 302 and its Location.
            request.AllowAutoRedirect = false;
            if (cookie != null) request.Headers.Add("Cookie", cookie);
            // A form turns the request into a url-encoded POST; otherwise it stays a GET.
            if (form != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                byte[] body = Encoding.UTF8.GetBytes(form);
                using (var stream = request.GetRequestStream()) stream.Write(body, 0, body.Length);
            }
            // Error statuses throw WebException, whose response is returned so tests can read
            // error pages; failures with no response, like a refused connection, still throw.
            try { return (HttpWebResponse)request.GetResponse(); }
            catch (WebException e) when (e.Response != null) { return (HttpWebResponse)e.Response; }
        }

        public static string Get(string path, string form = null, string cookie = null)
        {
            using (var response = Send(path, form, cookie))
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }
    }
}
