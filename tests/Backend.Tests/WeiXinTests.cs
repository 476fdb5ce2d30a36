/*
 * Checks the WeiXinAPI library three ways: parsing and writing message XML and JSON offline, API
 * calls that go over HTTP to the local server and are expected to answer with the sample account
 * data, and the site's weixin.aspx callback through Site. Most API tests get a token from Token
 * first and pass it to each call. Code that reads or writes HttpContext.Current runs through
 * InWebDomain, and each request there is simulated by Context, whose StringWriter captures what
 * the library writes to the response.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WeiXinAPI;
using Xunit;

namespace Backend.Tests
{
    // WeiXinAPI against the stand-in on 127.0.0.1:8090 (OutsideUrl in app.config), and the example
    // callback web/weixin.aspx on the started site. Account data: stubs/server/data/weixin/.
    public class WeiXinTests
    {
        /// <summary>
        /// Good credentials for the local server; some tests send wrong ones instead to reach the
        /// error answers.
        /// </summary>
        const string AppId = "wx326f60834cb294ce", Secret = "3bdd38f1e173dac8d6eddd4ed2753fc4", Ak = "Kb3dT7qLmN2pX9vR4sW8yZ1c";
        /// <summary>
        /// Two follower openids and the account id; User sends every incoming message and receives
        /// every reply.
        /// </summary>
        const string User = "oLVPpjqs9BhvzwPj5A-vTYAX3GLc", Other = "oLVPpjnEd3Xg7cQw1uYbTfRs8AzM", Account = "gh_3f8a2c9b1d7e";
        /// <summary>
        /// The token that weixin.aspx on the site is expected to check signatures with.
        /// </summary>
        const string SiteToken = "belnovel_weixin";

        /// <summary>
        /// Requires the token to be 64 lower-case hex characters before a test uses it.
        /// </summary>
        static string Token()
        {
            string token = WeiXinCommon.Get_AccessToken(AppId, Secret);
            Assert.Matches("^[0-9a-f]{64}$", token);
            return token;
        }

        // Built outside a host, an HttpContext makes Mono swap in ASP.NET's configuration for the whole
        // AppDomain, and app.config (OutsideUrl) is no longer read there. So the calls that use
        // HttpContext.Current run in an AppDomain of their own, which reads the setting first.
        static void InWebDomain(CrossAppDomainDelegate call)
        {
            // The new domain copies the current setup, including the configuration file it reads.
            AppDomain domain = AppDomain.CreateDomain("web", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(() => Assert.Equal("http://127.0.0.1:8090/cgi-bin/x", HttpWebResponseUtility.MapUrl("https://mp.weixin.qq.com/cgi-bin/x")));
                domain.DoCallBack(call);
            }
            finally
            {
                // Unloading discards the domain together with its context and configuration, even
                // when the call failed.
                AppDomain.Unload(domain);
            }
        }

        // A request context for those calls; returns what the response gets.
        static StringWriter Context(string query)
        {
            var output = new StringWriter();
            // The query is parsed as the request's own at a fixed weixin.aspx URL; each call
            // replaces HttpContext.Current.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1/weixin.aspx", query), new HttpResponse(output));
            return output;
        }

        /// <summary>
        /// Uses the scheme the check is expected to use: token, timestamp and nonce are sorted as
        /// strings, joined, SHA-1 hashed and written as 40 lower-case hex digits.
        /// </summary>
        static string Signature(string token, string timestamp, string nonce)
        {
            string[] parts = { token, timestamp, nonce };
            Array.Sort(parts);
            byte[] hash = SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(string.Join("", parts)));
            return string.Concat(hash.Select(b => b.ToString("x2")));
        }

        /// <summary>
        /// Wraps type-specific fields in the envelope from User to Account at CreateTime
        /// 1700000000; fields go in raw, so they must be well-formed XML.
        /// </summary>
        static string Incoming(string type, string fields)
        {
            return "<xml><ToUserName><![CDATA[" + Account + "]]></ToUserName><FromUserName><![CDATA[" + User + "]]></FromUserName>"
                + "<CreateTime>1700000000</CreateTime><MsgType><![CDATA[" + type + "]]></MsgType>" + fields + "</xml>";
        }

        static string TempFile(string extension, byte[] bytes)
        {
            // A GUID name keeps repeated runs from clashing.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        [Fact]
        public void CallbackCheckEchoesOnlyARightSignature()
        {
            InWebDomain(() =>
            {
                // Signed over tok, 1700000000 and 4711; with matching values VerifySignature
                // accepts, and EchoPass writes echostr back as the whole output.
                string sign = Signature("tok", "1700000000", "4711");
                StringWriter output = Context("signature=" + sign + "&timestamp=1700000000&nonce=4711&echostr=e123");
                Assert.True(WeiXinCommon.VerifySignature("tok"));
                WeiXinCommon.EchoPass();
                Assert.Equal("e123", output.ToString());

                // Moving the timestamp by one second makes the same signature wrong, and a request
                // without a signature must be refused.
                Context("signature=" + sign + "&timestamp=1700000001&nonce=4711&echostr=e123");
                Assert.False(WeiXinCommon.VerifySignature("tok"));
                Context("timestamp=1700000000&nonce=4711");
                Assert.False(WeiXinCommon.VerifySignature("tok"));
            });
        }

        [Fact]
        public void GetRequestMessageGivesEachTypeItsClass()
        {
            // Each case holds the raw XML, the class GetRequestMessage must return, a reader for a
            // field that class carries, and the expected value; events split further by Event,
            // with SCAN giving the ticket class and LOCATION the location class.
            var cases = new List<Tuple<string, Type, Func<Message, string>, string>>
            {
                Tuple.Create(Incoming("text", "<Content><![CDATA[你好]]></Content><MsgId>1</MsgId>"), typeof(TextSendMessage), (Func<Message, string>)(m => m.Content), "你好"),
                Tuple.Create(Incoming("image", "<PicUrl><![CDATA[http://p/1.jpg]]></PicUrl><MediaId><![CDATA[m1]]></MediaId><MsgId>2</MsgId>"), typeof(ImageSendMessage), (Func<Message, string>)(m => m.PicUrl + m.MediaId), "http://p/1.jpgm1"),
                Tuple.Create(Incoming("voice", "<MediaId><![CDATA[m2]]></MediaId><Format><![CDATA[amr]]></Format><MsgId>3</MsgId>"), typeof(VoiceSendMessage), (Func<Message, string>)(m => m.Format), "amr"),
                Tuple.Create(Incoming("video", "<MediaId><![CDATA[m3]]></MediaId><ThumbMediaId><![CDATA[t3]]></ThumbMediaId><MsgId>4</MsgId>"), typeof(VideoSendMessage), (Func<Message, string>)(m => m.ThumbMediaId), "t3"),
                Tuple.Create(Incoming("location", "<Location_X>23.134521</Location_X><Location_Y>113.358803</Location_Y><Scale>20</Scale><Label><![CDATA[广州]]></Label><MsgId>5</MsgId>"), typeof(LocationSendMessage), (Func<Message, string>)(m => m.Location_X + " " + m.Label), "23.134521 广州"),
                Tuple.Create(Incoming("link", "<Title><![CDATA[标题]]></Title><Description><![CDATA[描述]]></Description><Url><![CDATA[http://u/1]]></Url><MsgId>6</MsgId>"), typeof(LinkSendMessage), (Func<Message, string>)(m => m.Url), "http://u/1"),
                Tuple.Create(Incoming("event", "<Event><![CDATA[subscribe]]></Event>"), typeof(EventSendMessage), (Func<Message, string>)(m => m.Event), "subscribe"),
                Tuple.Create(Incoming("event", "<Event><![CDATA[CLICK]]></Event><EventKey><![CDATA[V1001_NEWS]]></EventKey>"), typeof(EventSendMessage), (Func<Message, string>)(m => m.EventKey), "V1001_NEWS"),
                Tuple.Create(Incoming("event", "<Event><![CDATA[SCAN]]></Event><EventKey><![CDATA[7]]></EventKey><Ticket><![CDATA[TK]]></Ticket>"), typeof(EventTicketSendMessage), (Func<Message, string>)(m => m.EventKey + m.Ticket), "7TK"),
                Tuple.Create(Incoming("event", "<Event><![CDATA[LOCATION]]></Event><Latitude>23.137466</Latitude><Longitude>113.352425</Longitude><Precision>119.385040</Precision>"), typeof(LocationMessage), (Func<Message, string>)(m => m.Precision), "119.385040"),
            };
            foreach (var c in cases)
            {
                // Sender and CreateTime, as a number, must come through for every type.
                Message m = WeiXinCommon.GetRequestMessage(c.Item1);
                Assert.IsType(c.Item2, m);
                Assert.Equal(User, m.FromUserName);
                Assert.Equal(1700000000, m.CreateTime);
                Assert.Equal(c.Item4, c.Item3(m));
            }
            // Truncated XML and a text message lacking Content both yield null rather than an
            // exception.
            Assert.Null(WeiXinCommon.GetRequestMessage("<xml><ToUserName>a</ToUserName>"));
            Assert.Null(WeiXinCommon.GetRequestMessage(Incoming("text", "<MsgId>1</MsgId>")));
        }

        [Fact]
        public void SendReplyMessageWritesEachReplyType()
        {
            InWebDomain(() =>
            {
                // One reply holds the fields of every type; only MsgType changes per round, so
                // each type must pick out its own fields.
                var reply = new Message { FromUserName = User, ToUserName = Account, Content = "内容", MediaId = "MID", Title = "T", Description = "D", MusicUrl = "http://m/1.mp3", HQMusicUrl = "http://m/1hq.mp3",
                    Items = new List<MsgItem> { new MsgItem { Title = "A1", Description = "d1", PicUrl = "http://p/1", Url = "http://u/1" }, new MsgItem { Title = "A2", Description = "d2", PicUrl = "http://p/2", Url = "http://u/2" } } };
                // Checks per type are XPath=value pairs, several joined by ;, so news must give
                // ArticleCount 2 and the second item's Url. Values must hold no = or ;, which the
                // split below would break.
                var expected = new Dictionary<string, string> { { "text", "/xml/Content=内容" }, { "image", "/xml/Image/MediaId=MID" }, { "voice", "/xml/Voice/MediaId=MID" },
                    { "video", "/xml/Video/Title=T" }, { "music", "/xml/Music/HQMusicUrl=http://m/1hq.mp3" }, { "news", "/xml/ArticleCount=2;/xml/Articles/item[2]/Url=http://u/2" } };
                foreach (var e in expected)
                {
                    // A fresh context per round, so the output holds one reply only.
                    StringWriter output = Context("");
                    reply.MsgType = e.Key;
                    WeiXinCommon.SendReplyMessage(reply);
                    var doc = new XmlDocument();
                    doc.LoadXml(output.ToString());
                    // The reply swaps the ends: to User, from Account.
                    Assert.Equal(User, doc.SelectSingleNode("/xml/ToUserName").InnerText);
                    Assert.Equal(Account, doc.SelectSingleNode("/xml/FromUserName").InnerText);
                    Assert.Equal(e.Key, doc.SelectSingleNode("/xml/MsgType").InnerText);
                    foreach (string[] pathValue in e.Value.Split(';').Select(p => p.Split('=')))
                        Assert.Equal(pathValue[1], doc.SelectSingleNode(pathValue[0]).InnerText);
                }
                reply.MsgType = "shortvideo";
                // A type with no reply writer, such as shortvideo, yields an empty string.
                Assert.Equal("", new ReplyMessage().send(reply));
            });
        }

        [Fact]
        public void NewsReplyMessageWritesAndParsesBack()
        {
            // The first description holds ]]>, which would close a CDATA section early; it must
            // come back unchanged through ToString and Parse.
            var news = new NewsReplyMessage { ToUserName = User, FromUserName = Account, CreateTime = 1700000000,
                Articles = new List<Article> { new Article("标题一", "a ]]> b", "http://p/1.jpg", "http://u/1"), new Article("标题二", "描述", "http://p/2.jpg", "http://u/2") } };
            var back = new NewsReplyMessage();
            Assert.True(back.Parse(news.ToString()));
            Assert.Equal(2, back.ArticleCount);
            Assert.Equal("a ]]> b", back.Articles[0].Description);
            Assert.Equal("http://u/2", back.Articles[1].Url);
            Assert.Equal(User, back.ToUserName);
            // A news message with no articles makes Parse return false.
            Assert.False(new NewsReplyMessage().Parse("<xml><MsgType>news</MsgType></xml>"));
        }

        [Fact]
        public void BadCredentialsAndErrorRepliesReachTheErrorBranch()
        {
            // A wrong secret gives an empty token, not an exception.
            Assert.Equal("", WeiXinCommon.Get_AccessToken(AppId, "wrong-secret"));
            // With a bad token the answer carries errcode 40001 and its message as strings, and
            // IsError is set.
            UserGroupObject groups = WeiXinCommon.Get_UserGroups("not-a-token");
            Assert.True(groups.IsError);
            Assert.Equal("40001", groups.errcode);
            Assert.Equal("invalid credential", groups.errmsg);
            Assert.Equal("40001", JsonOprate.GetError(WeiXinCommon.Get_WeixinMenu("")).errcode);

            // GetPro on an error answer sets IsError but leaves media_id as it was instead of
            // taking x; text that isn't JSON throws JsonReaderException.
            var media = new MediaObject { media_id = "kept" };
            JsonOprate.GetPro(media, "{\"errcode\":40007,\"errmsg\":\"invalid media_id\",\"media_id\":\"x\"}");
            Assert.True(media.IsError);
            Assert.Equal("kept", media.media_id);
            Assert.Throws<JsonReaderException>(() => JsonOprate.GetPro(media, "errcode: not json"));
        }

        [Fact]
        public void FollowersListAndDetails()
        {
            string token = Token();
            // All four followers fit in one page, in the server's order.
            List<OpenIdListObject> pages = WeiXinCommon.Get_OpenId_List(token);
            Assert.Single(pages);
            Assert.Equal("4", pages[0].total);
            Assert.Equal(new[] { User, "oLVPpjkttuZeBAFdvHhFGqJKoxZc", "oLVPpjh6Ry2oH4mmCbMqvrLhN5Xk", Other }, pages[0].data.Openids);
            UserDetailsObject user = WeiXinCommon.Get_UserDetails(token, User);
            Assert.Equal("李明", user.nickname);
            Assert.Equal("广州", user.city);
            Assert.Equal("0", user.groupid);
        }

        [Fact]
        public void GroupsCreateRenameMoveAndList()
        {
            string token = Token();
            var group = new UserGroupMessage { AccessToken = token, GroupName = "读者" };
            // The group id is taken from the creation answer, so the test holds however many
            // groups already exist.
            string id = JObject.Parse(WeiXinCommon.Create_UserGroup(group))["group"]["id"].ToString();
            Assert.Equal("{\"errcode\":0,\"errmsg\":\"ok\"}", WeiXinCommon.Update_UserGroup(new UserGroupMessage { AccessToken = token, GroupID = id, GroupName = "老读者" }));
            Assert.Equal("{\"errcode\":0,\"errmsg\":\"ok\"}", WeiXinCommon.Move_UserGroup(new UserGroupMessage { AccessToken = token, OpenId = Other, GroupID = id }));
            Assert.Equal(id, WeiXinCommon.Get_GroupIDByOpenId(token, Other));
            UserGroup listed = WeiXinCommon.Get_UserGroups(token).groups.list.Single(g => g.id == id);
            Assert.Equal("老读者", listed.name);
            // Other is the group's only member; an unknown group id gives 40050.
            Assert.Equal("1", listed.count);
            Assert.Contains("40050", WeiXinCommon.Move_UserGroup(new UserGroupMessage { AccessToken = token, OpenId = Other, GroupID = "9999" }));
        }

        [Fact]
        public void MenuCreateGetDelete()
        {
            string token = Token();
            string menu = "{\"button\":[{\"type\":\"click\",\"name\":\"今日新闻\",\"key\":\"V1001_NEWS\"},{\"type\":\"view\",\"name\":\"网站\",\"url\":\"http://127.0.0.1:8080/\"}]}";
            // Create, read, delete and read again must run in this order; CreateWeixinMenu returns
            // the errmsg text, ok on success, and an empty button list is refused.
            Assert.Equal("ok", WeiXinCommon.CreateWeixinMenu(token, menu));
            Assert.Contains("\"name\":\"今日新闻\"", WeiXinCommon.Get_WeixinMenu(token));
            Assert.Equal("ok", WeiXinCommon.DeleteWeixinMenu(token));
            Assert.Equal("menu no exist", JsonOprate.GetError(WeiXinCommon.Get_WeixinMenu(token)).errmsg);
            Assert.Equal("invalid button size", WeiXinCommon.CreateWeixinMenu(token, "{\"button\":[]}"));
        }

        [Fact]
        public void MediaUploadDownloadAndMediaObject()
        {
            string token = Token();
            // 3000 bytes where i*7 keeps only its low byte, e.g. i=40 gives 280, stored as 24, so
            // the download can be compared byte for byte.
            byte[] picture = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
            // UploadFile answers JSON that Get_MediaObject reads into a media id and type.
            MediaObject media = WeiXinCommon.Get_MediaObject(WeiXinCommon.UploadFile(token, "image", TempFile(".jpg", picture)));
            Assert.False(media.IsError);
            Assert.Equal("image", media.type);
            string saved = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg");
            // Get_Media writes to the given path and returns complete; an unknown id returns error
            // text holding 40007.
            Assert.Equal("complete", WeiXinCommon.Get_Media(token, media.media_id, saved));
            Assert.Equal(picture, File.ReadAllBytes(saved));
            Assert.Contains("40007", WeiXinCommon.Get_Media(token, "no-such-media", saved));
        }

        [Fact]
        public void UploadNewsWithThumbs()
        {
            string token = Token();
            // News articles need a thumb media id, so one is uploaded first; slots 1 and 3 are
            // filled and slot 2 is left empty.
            string thumb = WeiXinCommon.Get_MediaObject(WeiXinCommon.UploadFile(token, "thumb", TempFile(".jpg", new byte[] { 1, 2, 3 }))).media_id;
            var news = new NewsMessage { AccessToken = token, thumbMediaId1 = thumb, title1 = "第一篇", description1 = "<p class=\"lead\">正文\\</p>", thumbMediaId3 = thumb, title3 = "第三篇" };
            MediaObject uploaded = WeiXinCommon.Get_MediaObject(WeiXinCommon.UploadNews(news));
            Assert.Equal("news", uploaded.type);
            Assert.NotEmpty(uploaded.media_id);
            // GetJson skips the empty slot, giving two articles, and keeps the HTML with its
            // quotes and backslash intact as content.
            JObject json = JObject.Parse(news.GetJson());
            Assert.Equal(2, ((JArray)json["articles"]).Count);
            Assert.Equal(news.description1, (string)json["articles"][0]["content"]);
            // An unknown thumb id makes the news upload an error.
            news.thumbMediaId1 = "unknown";
            Assert.True(WeiXinCommon.Get_MediaObject(WeiXinCommon.UploadNews(news)).IsError);
        }

        [Fact]
        public void CustomerServiceAndMassMessages()
        {
            string token = Token();
            string ok = "{\"errcode\":0,\"errmsg\":\"ok\"}";
            // The quotes in Content must be escaped in the JSON the library builds; a news message
            // takes its articles from Items.
            Assert.Equal(ok, WeiXinCommon.Send_CustomerServiceMessage(new CustomerServiceMessage { AccessToken = token, ToUserName = User, MsgType = "text", Content = "您好，\"读者\"" }));
            Assert.Equal(ok, WeiXinCommon.Send_CustomerServiceMessage(new CustomerServiceMessage { AccessToken = token, ToUserName = User, MsgType = "news",
                Items = new List<MsgItem> { new MsgItem { Title = "标题", Description = "描述", Url = "http://u/1", PicUrl = "http://p/1" } } }));
            // An unknown openid gives errcode 40003.
            Assert.Contains("40003", WeiXinCommon.Send_CustomerServiceMessage(new CustomerServiceMessage { AccessToken = token, ToUserName = "nobody", MsgType = "text", Content = "x" }));

            // Mass messages take ToUserName as the text of a JSON array of openids.
            string users = "[\"" + User + "\",\"" + Other + "\"]";
            Assert.False(JsonOprate.IsError(WeiXinCommon.Send_MassMessageByOpenID(new MassMessage { AccessToken = token, ToUserName = users, MsgType = "text", Content = "群发 \"通知\" C:\\" })));
            Assert.False(JsonOprate.IsError(WeiXinCommon.Send_MassMessageByGroup(new MassMessage { AccessToken = token, GroupID = "2", MsgType = "text", Content = "分组群发 \"通知\"" })));

            // A video mass message needs an uploaded video; sending is expected to replace MediaId
            // on the message with a new id and to answer with a msg_id.
            string video = WeiXinCommon.Get_MediaObject(WeiXinCommon.UploadFile(token, "video", TempFile(".mp4", new byte[] { 0, 0, 0, 24 }))).media_id;
            var mass = new MassMessage { AccessToken = token, ToUserName = users, MsgType = "video", MediaId = video, Title = "视频", Description = "说明" };
            string answer = WeiXinCommon.Send_MassMessageByOpenID(mass);
            Assert.False(JsonOprate.IsError(answer), answer);
            Assert.NotEqual(video, mass.MediaId);
            Assert.NotEmpty(JsonOprate.GetValue("msg_id", answer));
            // By group, the same video goes without a title or description.
            var byGroup = new MassMessage { AccessToken = token, GroupID = "0", MsgType = "video", MediaId = video };
            Assert.False(JsonOprate.IsError(WeiXinCommon.Send_MassMessageByGroup(byGroup)));
        }

        [Fact]
        public void QrTicketSavesAnImage()
        {
            InWebDomain(() =>
            {
                string token = Token();
                // Get_ticket needs a request context; it saves the QR image for "7" to file and
                // returns complete, and the file's first four bytes are checked.
                Context("");
                string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
                Assert.Equal("complete", WeiXinCommon.Get_ticket(file, token, "7"));
                Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(file).Take(4).ToArray());
            });
        }

        [Fact]
        public void BaiduConvertsGcj02ToBd09()
        {
            // The point goes through the server with the good key; results are parsed with the
            // invariant culture and compared to 6 decimals, and a wrong key leaves x null.
            UserMessageObject point = WeiXinCommon.Get_baiduApi("114.21892734521", "29.575429778924", Ak);
            Assert.Equal(114.225392, double.Parse(point.x, System.Globalization.CultureInfo.InvariantCulture), 6);
            Assert.Equal(29.581585, double.Parse(point.y, System.Globalization.CultureInfo.InvariantCulture), 6);
            Assert.Null(WeiXinCommon.Get_baiduApi("114.2", "29.5", "wrong-ak").x);
        }

        [Fact]
        public void ExampleCallbackOnTheSite()
        {
            // The site answers echostr only when the request is signed with SiteToken; a wrong
            // signature gets an empty body.
            Assert.Equal("echo42", Site.Get("/weixin.aspx?signature=" + Signature(SiteToken, "1700000000", "99") + "&timestamp=1700000000&nonce=99&echostr=echo42"));
            Assert.Equal("", Site.Get("/weixin.aspx?signature=0000&timestamp=1700000000&nonce=99&echostr=echo42"));

            // A text message posted as text/xml must come back as a text reply to User from
            // Account that quotes the received type and content.
            var client = new WebClient { Encoding = Encoding.UTF8 };
            client.Headers[HttpRequestHeader.ContentType] = "text/xml";
            var doc = new XmlDocument();
            doc.LoadXml(client.UploadString("http://127.0.0.1:8080/weixin.aspx", Incoming("text", "<Content><![CDATA[你好]]></Content><MsgId>1</MsgId>")));
            Assert.Equal(User, doc.SelectSingleNode("/xml/ToUserName").InnerText);
            Assert.Equal(Account, doc.SelectSingleNode("/xml/FromUserName").InnerText);
            Assert.Equal("收到text：你好", doc.SelectSingleNode("/xml/Content").InnerText);
        }
    }
}
