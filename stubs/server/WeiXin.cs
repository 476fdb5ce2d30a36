// A stand-in for WeChat's and Baidu's servers, as the WeiXinAPI library calls them: WeChat's
// /cgi-bin/ API (token, followers, groups, menu, media, messages, QR codes) and Baidu's
// /geoconv/v1/. The account, followers and groups come from data/weixin/; tokens, groups, the
// menu, media and QR tickets live in memory while the program runs; showqrcode answers an issued
// ticket with data/weixin/qrcode.png. A bad or missing token gets {"errcode":40001,"errmsg":"invalid credential"}.
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

static class WeiXinStub
{
    static readonly string Dir = Path.Combine(AppContext.BaseDirectory, "data", "weixin");
    static readonly JsonNode Account = Load("account.json");
    static readonly JsonArray Followers = Load("followers.json").AsArray(), Groups = Load("groups.json").AsArray();
    static readonly Dictionary<string, DateTime> Tokens = new();
    static readonly Dictionary<string, (string Type, string ContentType, byte[] Bytes)> Media = new();
    static readonly HashSet<string> Tickets = new();
    static readonly JsonSerializerOptions Opts = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static readonly string[] MsgTypes = { "text", "image", "voice", "video", "mpvideo", "music", "news", "mpnews" };
    static JsonNode Menu;
    static int msgId = 1000;

    static JsonNode Load(string name) => JsonNode.Parse(File.ReadAllText(Path.Combine(Dir, name)));
    static JsonObject Err(int code, string msg) => new() { ["errcode"] = code, ["errmsg"] = msg };
    static string NewId(int bytes) => Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();
    static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    static JsonNode Follower(string openid) => Followers.FirstOrDefault(f => (string)f["openid"] == openid);
    static JsonNode Group(string id) => Groups.FirstOrDefault(g => g["id"].ToString() == id);

    public static bool Handle(HttpListenerContext ctx)
    {
        string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
        if (path != "/geoconv/v1" && !path.StartsWith("/cgi-bin/")) return false;
        var q = ctx.Request.QueryString;
        using var ms = new MemoryStream();
        ctx.Request.InputStream.CopyTo(ms);
        lock (Tokens)
        {
            if (path == "/geoconv/v1") Json(ctx, Geoconv(q["coords"], q["from"], q["to"], q["ak"]));
            else if (path == "/cgi-bin/token") Json(ctx, Token(q["grant_type"], q["appid"], q["secret"]));
            else if (path == "/cgi-bin/showqrcode")
            {
                // Every issued ticket gets the same fixed image here, whereas WeChat's showqrcode
                // returns a code drawn for that ticket.
                if (Tickets.Contains(q["ticket"] ?? "")) Write(ctx, "image/png", File.ReadAllBytes(Path.Combine(Dir, "qrcode.png")));
                else Json(ctx, Err(40097, "invalid args"));
            }
            else if (!Tokens.TryGetValue(q["access_token"] ?? "", out var expires) || expires < DateTime.UtcNow)
                Json(ctx, Err(40001, "invalid credential"));
            else if (path == "/cgi-bin/media/get")
            {
                if (Media.TryGetValue(q["media_id"] ?? "", out var m)) Write(ctx, m.ContentType == "" ? "application/octet-stream" : m.ContentType, m.Bytes);
                else Json(ctx, Err(40007, "invalid media_id"));
            }
            else if (path == "/cgi-bin/media/upload") Json(ctx, Upload(q["type"], ctx.Request.ContentType ?? "", ms.ToArray()));
            else
            {
                JsonNode r;
                try { r = ms.Length == 0 ? new JsonObject() : JsonNode.Parse(ms.ToArray()); }
                catch (JsonException) { Json(ctx, Err(47001, "data format error")); return true; }
                Json(ctx, Api(path.Substring("/cgi-bin/".Length), q, r));
            }
        }
        return true;
    }

    static JsonNode Token(string grantType, string appid, string secret)
    {
        if (grantType != "client_credential") return Err(40002, "invalid grant_type");
        if (appid != (string)Account["appid"]) return Err(40013, "invalid appid");
        if (secret != (string)Account["secret"]) return Err(40001, "invalid credential");
        string token = NewId(32);
        // Earlier tokens stay valid here until their own expiry, whereas in WeChat a newly fetched
        // token replaces the previous one after a short overlap.
        Tokens[token] = DateTime.UtcNow.AddSeconds(7200);
        return new JsonObject { ["access_token"] = token, ["expires_in"] = 7200 };
    }

    static JsonNode Api(string api, System.Collections.Specialized.NameValueCollection q, JsonNode r)
    {
        switch (api)
        {
            case "user/get":
                var ids = Followers.Select(f => (string)f["openid"]).ToList();
                int start = string.IsNullOrEmpty(q["next_openid"]) ? 0 : ids.IndexOf(q["next_openid"]) + 1;
                if (start == 0 && !string.IsNullOrEmpty(q["next_openid"])) return Err(40003, "invalid openid");
                var page = ids.Skip(start).Take(10000).ToList();
                var list = new JsonObject { ["total"] = ids.Count, ["count"] = page.Count };
                if (page.Count > 0) list["data"] = new JsonObject { ["openid"] = new JsonArray(page.Select(i => (JsonNode)i).ToArray()) };
                list["next_openid"] = page.Count > 0 ? page[^1] : "";
                return list;
            case "user/info":
                var user = Follower(q["openid"])?.DeepClone().AsObject();
                if (user == null) return Err(40003, "invalid openid");
                user["subscribe"] = 1;
                return user;
            case "groups/get":
                return new JsonObject { ["groups"] = new JsonArray(Groups.Select(g => (JsonNode)new JsonObject { ["id"] = g["id"].DeepClone(), ["name"] = g["name"].DeepClone(),
                    ["count"] = Followers.Count(f => f["groupid"].ToString() == g["id"].ToString()) }).ToArray()) };
            case "groups/create":
                string name = (string)r["group"]?["name"];
                if (string.IsNullOrEmpty(name)) return Err(40117, "invalid group name");
                int id = Math.Max(99, Groups.Max(g => (int)g["id"])) + 1;
                Groups.Add(new JsonObject { ["id"] = id, ["name"] = name });
                return new JsonObject { ["group"] = new JsonObject { ["id"] = id, ["name"] = name } };
            case "groups/update":
                var group = Group(r["group"]?["id"]?.ToString());
                if (group == null) return Err(40050, "invalid group id");
                if (string.IsNullOrEmpty((string)r["group"]["name"])) return Err(40117, "invalid group name");
                group["name"] = (string)r["group"]["name"];
                return Err(0, "ok");
            case "groups/getid":
                var member = Follower((string)r["openid"]);
                return member == null ? Err(40003, "invalid openid") : new JsonObject { ["groupid"] = member["groupid"].DeepClone() };
            case "groups/members/update":
                var mover = Follower((string)r["openid"]);
                if (mover == null) return Err(40003, "invalid openid");
                if (Group(r["to_groupid"]?.ToString()) == null) return Err(40050, "invalid group id");
                mover["groupid"] = int.Parse(r["to_groupid"].ToString());
                return Err(0, "ok");
            case "menu/create":
                if (r["button"] is not JsonArray buttons || buttons.Count < 1 || buttons.Count > 3) return Err(40016, "invalid button size");
                Menu = new JsonObject { ["button"] = buttons.DeepClone() };
                return Err(0, "ok");
            case "menu/get":
                return Menu == null ? Err(46003, "menu no exist") : new JsonObject { ["menu"] = Menu.DeepClone() };
            case "menu/delete":
                Menu = null;
                return Err(0, "ok");
            case "media/uploadnews":
                if (r["articles"] is not JsonArray articles || articles.Count < 1 || articles.Count > 10) return Err(45008, "article size out of limit");
                if (articles.Any(a => !Media.ContainsKey((string)a?["thumb_media_id"] ?? ""))) return Err(40007, "invalid media_id");
                return Store("news", "application/json", Encoding.UTF8.GetBytes(r.ToJsonString(Opts)));
            case "media/uploadvideo":
                if (!Media.TryGetValue((string)r["media_id"] ?? "", out var video) || video.Type != "video") return Err(40007, "invalid media_id");
                return Store("video", video.ContentType, video.Bytes);
            case "message/custom/send":
                return Follower((string)r["touser"]) == null ? Err(40003, "invalid openid") : Message(r, false);
            case "message/mass/send":
                if (r["touser"] is not JsonArray to || to.Count == 0 || to.Any(o => Follower((string)o) == null)) return Err(40003, "invalid openid");
                return Message(r, true);
            case "message/mass/sendall":
                return Group(r["filter"]?["group_id"]?.ToString()) == null ? Err(40050, "invalid group id") : Message(r, true);
            case "qrcode/create":
                string action = (string)r["action_name"];
                var scene = r["action_info"]?["scene"]?["scene_id"];
                // Only QR_LIMIT_SCENE is accepted, and scene_id has no upper bound in this stub.
                // WeChat also issues temporary QR_SCENE codes and caps permanent scene ids at
                // 100000.
                if (action != "QR_LIMIT_SCENE" || scene == null || !int.TryParse(scene.ToString(), out int sceneId) || sceneId < 1)
                    return Err(40053, "invalid action info");
                string ticket = Convert.ToBase64String(Encoding.ASCII.GetBytes(action + ":" + sceneId + ":" + NewId(12)));
                Tickets.Add(ticket);
                return new JsonObject { ["ticket"] = ticket, ["url"] = "http://weixin.qq.com/q/" + NewId(12) };
        }
        return Err(48001, "api unauthorized");
    }

    // A custom or mass message: its msgtype must name a known type whose part is present, and a
    // media_id it carries must be one this server issued.
    static JsonNode Message(JsonNode r, bool mass)
    {
        string type = (string)r["msgtype"];
        if (!MsgTypes.Contains(type) || r[type] == null) return Err(40008, "invalid message type");
        if (type == "text" && string.IsNullOrEmpty((string)r["text"]["content"])) return Err(44003, "empty content");
        if (r[type]["media_id"] != null && !Media.ContainsKey((string)r[type]["media_id"])) return Err(40007, "invalid media_id");
        if (!mass) return Err(0, "ok");
        var sent = Err(0, "send job submission success");
        sent["msg_id"] = ++msgId;
        return sent;
    }

    static JsonNode Upload(string type, string contentType, byte[] body)
    {
        if (type != "image" && type != "voice" && type != "video" && type != "thumb") return Err(40004, "invalid media type");
        var boundary = Regex.Match(contentType, "boundary=(.+)$");
        string text = Encoding.Latin1.GetString(body);
        int head = boundary.Success ? text.IndexOf("--" + boundary.Groups[1].Value) : -1;
        int start = head < 0 ? -1 : text.IndexOf("\r\n\r\n", head);
        int end = start < 0 ? -1 : text.IndexOf("\r\n--" + boundary.Groups[1].Value, start + 4);
        if (end < 0 || !text.Substring(head, start - head).Contains("name=\"media\"")) return Err(41005, "media data missing");
        var partType = Regex.Match(text.Substring(head, start - head), "Content-Type: *([^\r\n]*)", RegexOptions.IgnoreCase).Groups[1].Value.Trim();
        return Store(type, partType, body[(start + 4)..end]);
    }

    static JsonNode Store(string type, string contentType, byte[] bytes)
    {
        string id = NewId(24);
        // Media stay in memory until the program ends, whereas WeChat keeps temporary media for
        // three days.
        Media[id] = (type, contentType, bytes);
        return new JsonObject { ["type"] = type, ["media_id"] = id, ["created_at"] = Now };
    }

    // GCJ-02 (from=3) to BD-09 (to=5), the standard formula; coords are "lng,lat" pairs joined by ';'.
    static JsonNode Geoconv(string coords, string from, string to, string ak)
    {
        if (string.IsNullOrEmpty(ak)) return new JsonObject { ["status"] = 101, ["message"] = "AK参数不存在" };
        if (ak != (string)Account["baidu_ak"]) return new JsonObject { ["status"] = 200, ["message"] = "APP不存在，AK有误请检查再重试" };
        // Only from=3 is accepted, whereas Baidu's geoconv also converts from several other
        // coordinate systems.
        if ((from ?? "1") != "3") return new JsonObject { ["status"] = 21, ["message"] = "from非法" };
        if ((to ?? "5") != "5") return new JsonObject { ["status"] = 22, ["message"] = "to非法" };
        var result = new JsonArray();
        foreach (string pair in (coords ?? "").Split(';'))
        {
            var xy = pair.Split(',');
            var inv = CultureInfo.InvariantCulture;
            if (xy.Length != 2 || !double.TryParse(xy[0], NumberStyles.Float, inv, out double x) || !double.TryParse(xy[1], NumberStyles.Float, inv, out double y))
                return new JsonObject { ["status"] = 24, ["message"] = "coords格式非法" };
            double xPi = Math.PI * 3000.0 / 180.0;
            double z = Math.Sqrt(x * x + y * y) + 0.00002 * Math.Sin(y * xPi);
            double theta = Math.Atan2(y, x) + 0.000003 * Math.Cos(x * xPi);
            result.Add(new JsonObject { ["x"] = z * Math.Cos(theta) + 0.0065, ["y"] = z * Math.Sin(theta) + 0.006 });
        }
        return new JsonObject { ["status"] = 0, ["result"] = result };
    }

    static void Json(HttpListenerContext ctx, JsonNode n) => Write(ctx, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(n.ToJsonString(Opts)));

    static void Write(HttpListenerContext ctx, string contentType, byte[] bytes) => Pages.Write(ctx, contentType, bytes);
}
