/*
 * Static helpers around the WeChat public-account HTTP APIs, built on the current ASP.NET
 * HttpContext and on JsonOprate for reading JSON replies. Incoming pushes go through
 * VerifySignature and EchoPass for the server check, GetRequestMessage to turn posted XML into a
 * typed message, and SendReplyMessage to write a reply. Outgoing calls take an access token from
 * Get_AccessToken. They then either issue a GET through get_send, or set Operation and PostUrl on
 * a message object and call its SendJson. UploadFile handles multipart posts, SaveFileFromUrl and
 * SaveBinaryFile handle downloads, and most methods report failure as a returned string or an
 * IsError flag rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web.Security;
using System.Web.Configuration;

namespace WeiXinAPI
{
    public class WeiXinCommon
    {

        /// <summary>
        /// 验证微信签名
        /// </summary>
        /// <returns></returns>
        public static bool VerifySignature(string token)
        {
            // The three values are looked up in the current request's collections, so this only
            // works inside an ASP.NET request. A missing signature fails at once.
            string signature = HttpContext.Current.Request["signature"];
            string timestamp = HttpContext.Current.Request["timestamp"];
            string nonce = HttpContext.Current.Request["nonce"];
            if (string.IsNullOrEmpty(signature)) return false;

            // The token, timestamp and nonce are sorted, joined with no separator and SHA1-hashed.
            // For example, token "b", timestamp "c" and nonce "a" are joined as "abc" before
            // hashing.
            string[] ArrTmp = { token, timestamp, nonce };
            Array.Sort(ArrTmp);     //字典排序
            string tmpStr = FormsAuthentication.HashPasswordForStoringInConfigFile(string.Join("", ArrTmp), FormsAuthPasswordFormat.SHA1.ToString());

            // The hex digest is lowercased before an exact, case-sensitive comparison, so only a
            // lowercase hex signature parameter can match.
            if (tmpStr != null && tmpStr.ToLower() == signature)
            {
                return true;
            }
            else
            {
                return false;
            }
         
        }
        /// <summary>
        /// 微信验证时返回两个请求参数最后，返回echostr
        /// </summary>
        public static void EchoPass()
        {
            // Writes the request's echostr value back to the response body unchanged. Nothing here
            // checks the signature; that is left to VerifySignature.
            HttpContext.Current.Response.Write(HttpContext.Current.Request["echostr"]);
        
        }

        /// <summary>
        /// 将接受到信息转换成对应的MessageObject对象
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static Message GetRequestMessage(string result)
        {
            //解析返回来的数据
            //{（text、 voice、 image、 video、shortvideo、 location、 link）。
            Message msg = new Message();
            // The first pass uses the base Message only to read the type and event fields that
            // choose the subclass. If even that parse fails, null is returned.
            if (msg.Parse(result) == false)
            {
                return null ;
            }
            
            //文字消息
            if (msg.MsgType == MessageType.Text)
            { 
                // The checks below are separate ifs, not else-ifs, so after a swap the later tests
                // read the new object's MsgType. For the shown subclasses (voice, video and the
                // scan ticket event), the constructors preset that value to the same type, so it
                // matches no later branch.
                msg=new TextSendMessage();                
            }

            //位置消息
            if (msg.MsgType == MessageType.Location)
            {
                msg = new LocationSendMessage();
            }

            //事件消息
            //用户未关注时，进行关注后的事件推送
            //subscribe
            //取消关注事件
            //unsubscribe
            //自定义菜单事件
            //click
            if (msg.MsgType == MessageType.Event)
            {
                //上报地理位置事件, 当用户同意上报地理位置后，每次进入公众号会话时，都会在进入时上报地理位置，或在进入会话后每5秒上报一次地理位置，
                //公众号可以在公众平台网站中修改以上设置。上报地理位置时，微信会将上报地理位置事件推送到开发者填写的URL。
                if (msg.Event.ToLower() == "location")
                {
                    // Event names are compared in lowercase. An event other than location, scan,
                    // subscribe, unsubscribe or click, like an unmatched MsgType, leaves msg as
                    // the base Message, which is then parsed a second time below.
                    msg = new LocationMessage();
                }
                else if (msg.Event.ToLower() == "scan")
                {
                    msg = new EventTicketSendMessage();
                }
                else if (msg.Event.ToLower() == "subscribe" || msg.Event.ToLower() == "unsubscribe" || msg.Event.ToLower() == "click")
                {
                    msg = new EventSendMessage();
                }
            }
            //链接消息
            if (msg.MsgType == MessageType.Link)
            {
                msg = new LinkSendMessage();
            }

            //图片消息
            if (msg.MsgType == MessageType.Image)
            {
                msg = new ImageSendMessage();
            }

            //语音消息
            if (msg.MsgType == MessageType.Voice)
            {
                msg = new VoiceSendMessage();
            }

            //视频消息
            if (msg.MsgType == MessageType.Video)
            {
                msg = new VideoSendMessage();
            }


            //二次解析返回来的数据
            if (msg.Parse(result) == false)
            {
                // The second parse runs on the chosen subclass, whose Parse may require more
                // elements than the base class did. If any of them is missing, the whole message
                // is rejected with null.
                return null;
            }

            return msg;
        }
        /// <summary>
        /// 发送回复消息
        /// </summary>
        /// <param name="message"></param>
        public static void SendReplyMessage(Message message)
        {
            // ReplyMessage.send builds the reply text, which is written straight into the current
            // response, so this must run within the request being answered.
            ReplyMessage rmessage = new ReplyMessage();
            HttpContext.Current.Response.Write(rmessage.send(message));
        
        }
        /// <summary>
        /// AccessToken
        /// </summary>
        /// <param name="appid"></param>
        /// <param name="appsecret"></param>
        /// <returns></returns>
        public static string Get_AccessToken(string appid, string appsecret)
        {
            try
            {
                // appid and appsecret are placed into the query string exactly as given, with no
                // URL encoding.
                string Url = string.Format("https://api.weixin.qq.com/cgi-bin/token?grant_type=client_credential&appid={0}&secret={1}", @appid, @appsecret);
                string resource = get_send(Url);
                AccessTokenObject accessobj = new AccessTokenObject();
                // GetPro fills accessobj from the JSON reply. When IsError is set, or anything
                // throws during the request or parsing, the caller gets string.Empty instead of a
                // token.
                JsonOprate.GetPro<AccessTokenObject>(accessobj, resource);
                //token = {access_token:ACCESS_TOKEN,expires_in:7200}
                if (!accessobj.IsError){

                    return accessobj.access_token;
                }
                else return string.Empty;
                
                    
              
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取用户OpenId列表
        /// 参考:http://mp.weixin.qq.com/wiki/index.php?title=%E8%8E%B7%E5%8F%96%E5%85%B3%E6%B3%A8%E8%80%85%E5%88%97%E8%A1%A8
        /// </summary>
        /// <param name="access_token"></param>
        /// <returns></returns>
        public static List<OpenIdListObject> Get_OpenId_List(string access_token)
        {
            //https://api.weixin.qq.com/cgi-bin/user/get?access_token=ACCESS_TOKEN&next_openid=NEXT_OPENID 
            string Url = string.Format("https://api.weixin.qq.com/cgi-bin/user/get?access_token={0}", @access_token);
            // The first page is fetched without next_openid and becomes the first list entry, even
            // when it carries an error.
            string resource = get_send(Url);
            List<OpenIdListObject> openobjlist = new List<OpenIdListObject>();
            OpenIdListObject openobj = new OpenIdListObject();
            JsonOprate.GetPro<OpenIdListObject>(openobj, resource);
            openobjlist.Add(openobj);
            //获取公众号的关注者信息        
            if (!openobj.IsError)
            {
                //循环次数
                int times = (Convert.ToInt32(openobj.total) - 1) / 10000;
                // Extra page count = (total - 1) / 10000 in integer division, with each page
                // treated as 10000 ids. A total of 25000 gives 2 more calls and 10000 gives 0. A
                // total of 0 gives -1 / 10000 = 0, because C# truncates toward zero.
                string next_openid = openobj.next_openid;
                for (int i = 0; i < times; i++)
                {
                    // Each follow-up call continues from the previous page's next_openid, so pages
                    // are fetched strictly in order. A page's error flag is not checked, and its
                    // next_openid is used as is.
                    OpenIdListObject nextobj = Get_OpenId_List(access_token, next_openid);
                    openobjlist.Add(nextobj);
                    next_openid = nextobj.next_openid;
                }

            }
            return openobjlist;
        }
        /// <summary>
        /// 获取ticket
        /// </summary>
        /// <param name="AccessToken"></param>
        /// <returns></returns>
        public static string Get_ticket(string Filename, string AccessToken, string content)
        {
            // 1第三方主动发送
            // 客服接口-发消息http://mp.weixin.qq.com/wiki/index.php?title=%E5%8F%91%E9%80%81%E5%AE%A2%E6%9C%8D%E6%B6%88%E6%81%AF
            // 群发接口和原创校验http://mp.weixin.qq.com/wiki/index.php?title=%E7%BE%A4%E5%8F%91%E6%8E%A5%E5%8F%A3%E5%92%8C%E5%8E%9F%E5%88%9B%E6%A0%A1%E9%AA%8C
            //2
            // 模板消息
            // 接口文档http://mp.weixin.qq.com/wiki/index.php?title=%E6%A8%A1%E6%9D%BF%E6%B6%88%E6%81%AF%E6%8E%A5%E5%8F%A3
            //这个接口存在调用频率限制，每天5w次
            //为了用户体验和业务逻辑一致性和实现的简单性，建议直接使用多客服接口转接到人工客服，或做被动响应消息时自动关联人工客服。

            UserGroupMessage usergroupobj = new UserGroupMessage();
            // content becomes the scene_id for the QR code request. With an empty token nothing is
            // sent and "" is returned.
            usergroupobj.AccessToken = AccessToken;
            usergroupobj.scene_id = content;
            if (!string.IsNullOrEmpty(usergroupobj.AccessToken))
            {
                usergroupobj.Operation = "getticket";
                usergroupobj.PostUrl = "https://api.weixin.qq.com/cgi-bin/qrcode/create?access_token=" + usergroupobj.AccessToken;
                // SendJson posts this object to the qrcode/create URL. On success the returned
                // ticket is used at once to download the QR image into Filename.
                string resource = usergroupobj.SendJson();
                Ticket ticket = new Ticket();
                JsonOprate.GetPro<Ticket>(ticket, resource);
                if (!ticket.IsError)
                {
                    // The result is whatever SaveFileFromUrl reports: "complete", a save-failure
                    // message, exception text or a text response body.
                    return Get_ticket_img(Filename, ticket.ticket);
                }

            }
            return "";
        }
        private static string Get_ticket_img(string FileName, string ticket)
        {
            // The ticket is URL-encoded with the server's encoder because it is placed in a query
            // string.
            string sqrurl = "https://mp.weixin.qq.com/cgi-bin/showqrcode?ticket=" + HttpContext.Current.Server.UrlEncode(ticket);

            return SaveFileFromUrl(FileName, sqrurl);
        }
        /// <summary>
        /// 获取用户OpenId列表
        /// 参考:http://mp.weixin.qq.com/wiki/index.php?title=%E8%8E%B7%E5%8F%96%E5%85%B3%E6%B3%A8%E8%80%85%E5%88%97%E8%A1%A8
        /// </summary>
        /// <param name="access_token"></param>
        /// <returns></returns>
        private static OpenIdListObject Get_OpenId_List(string access_token, string next_openid)
        {
            // This overload is used only for pages after the first. It does no error check, so the
            // caller receives the object even when IsError is set.
            string Url = string.Format("https://api.weixin.qq.com/cgi-bin/user/get?access_token={0}&next_openid={1}", @access_token, @next_openid);

            string resource = get_send(Url);
            OpenIdListObject openobj = new OpenIdListObject();
            JsonOprate.GetPro<OpenIdListObject>(openobj, resource);
            return openobj;
        }
        /// <summary>
        /// 获取用户资料详情
        /// </summary>
        /// <param name="access_token"></param>
        /// <param name="openid"></param>
        /// <returns></returns>
        public static UserDetailsObject Get_UserDetails(string access_token, string openid)
        {
            string Url = string.Format("https://api.weixin.qq.com/cgi-bin/user/info?access_token={0}&openid={1}&lang=zh_CN", @access_token, @openid);

            string resource = get_send(Url);
            UserDetailsObject userobj = new UserDetailsObject();
            JsonOprate.GetPro<UserDetailsObject>(userobj, resource);
            // The group id comes from a second request. It is copied only when it parses as an
            // int, because Get_GroupIDByOpenId returns raw error JSON or a message string when it
            // fails.
            string groupid = Get_GroupIDByOpenId(access_token, openid);
            if (int.TryParse(groupid, out _)) userobj.groupid = groupid;
            return userobj;
        }

        /// <summary>
        /// 创建微信菜单
        /// </summary>
        /// <param name="jsonstr"></param>
        public static string CreateWeixinMenu(string access_token, string jsonstr)
        {
            string resource = string.Empty;
            if (!string.IsNullOrEmpty(access_token))
            {
                // MenuMessage receives the menu JSON in its constructor, and SendJson posts it.
                // Only the errmsg field of the reply is handed back to the caller.
                MenuMessage menu = new MenuMessage(jsonstr);
                menu.PostUrl = " https://api.weixin.qq.com/cgi-bin/menu/create?access_token=" + access_token;
                resource = menu.SendJson();
                return JsonOprate.GetValue("errmsg", resource);
            }
            return "AccessToken 不能为空";
        }
        /// <summary>
        /// 删除微信菜单
        /// </summary>
        /// <param name="access_token"></param>
        /// <returns></returns>
        public static string DeleteWeixinMenu(string access_token)
        {
            string Url = string.Format("https://api.weixin.qq.com/cgi-bin/menu/delete?access_token={0}", @access_token);
            string resource = get_send(Url);
            // As with CreateWeixinMenu, the reply is reduced to its errmsg value.
            return JsonOprate.GetValue("errmsg", resource);
        }

        /// <summary>
        /// 获取菜单
        /// </summary>
        /// <param name="access_token"></param>
        public static string Get_WeixinMenu(string access_token)
        {
            string Url = string.Format("https://api.weixin.qq.com/cgi-bin/menu/get?access_token={0}", @access_token);
            string resource = get_send(Url);

            // The raw JSON body is returned without any parsing or error check.
            return resource;
        }


        /// <summary>
        /// Returns the groupid value on success, the whole response JSON when JsonOprate.IsError
        /// flags it, or a fixed message when the token is empty. Callers must tell these cases
        /// apart themselves, as Get_UserDetails does with int.TryParse.
        /// </summary>
        public static string Get_GroupIDByOpenId(string access_token, string openid)
        {
            string resource = string.Empty;
            if (!string.IsNullOrEmpty(access_token))
            {
                UserGroupMessage usergroup = new UserGroupMessage();
                usergroup.Operation = "getgroupid";
                usergroup.OpenId = openid;
                usergroup.PostUrl = string.Format("https://api.weixin.qq.com/cgi-bin/groups/getid?access_token={0}", @access_token);
                resource = usergroup.SendJson();
                if (!JsonOprate.IsError(resource))
                {
                    resource = JsonOprate.GetValue("groupid", resource);
                }
            }
            else
            {
                resource = "AccessToken 不能为空";
            }
            return resource;
        }

        /// <summary>
        /// 分组管理 获取所有分组
        /// </summary>
        /// <param name="access_token"></param>
        /// <returns></returns>
        public static UserGroupObject Get_UserGroups(string access_token)
        {
            //获取所有分组{  "groups": [    {      "id": 0,      "name": "未分组",      "count": 72596    },    {      "id": 1,      "name": "黑名单",      "count": 36    }  ]}      
            string Url = string.Format("https://api.weixin.qq.com/cgi-bin/groups/get?access_token={0}", @access_token);
            string resource = get_send(Url);
            UserGroupObject usergroupobj = new UserGroupObject();
            // There is no error check here; the filled object is returned as is.
            JsonOprate.GetPro<UserGroupObject>(usergroupobj, resource);
            return usergroupobj;
        }

        /// <summary>
        /// 分组管理 修改分组信息
        /// </summary>
        /// <param name="m"></param>
        /// <returns>{"errcode":0,"errmsg":"ok"}</returns>
        public static string Update_UserGroup(UserGroupMessage m)
        {

            // These group methods modify the object passed in, overwriting Operation and PostUrl
            // before SendJson. The raw JSON reply is returned.
            if (!string.IsNullOrEmpty(m.AccessToken))
            {
                //修改分组名
                //http://mp.weixin.qq.com/wiki/index.php?title=%E5%88%86%E7%BB%84%E7%AE%A1%E7%90%86%E6%8E%A5%E5%8F%A3#.E4.BF.AE.E6.94.B9.E5.88.86.E7.BB.84.E5.90.8D
                //  {
                //"group": {
                //    "id": 2,
                //    "name": "test2"
                //}}
                //返回数据
                //  {
                //  "errcode":0,
                //  "errmsg":"ok"
                //}
                m.Operation = "update";
                m.PostUrl = string.Format("https://api.weixin.qq.com/cgi-bin/groups/update?access_token={0}", @m.AccessToken);
                return m.SendJson();
            }
            return "AccessToken 不能为空";
        }

        /// <summary>
        /// 分组管理 修改用户分组
        /// </summary>
        /// <returns>{"errcode":0,"errmsg":"ok"}</returns>
        public static string Move_UserGroup(UserGroupMessage m)
        {
            // Same pattern as Update_UserGroup, using the moveusergroup operation and the
            // members/update endpoint. The raw reply is returned.
            if (!string.IsNullOrEmpty(m.AccessToken))
            {
                //移动用户分组
                //http://mp.weixin.qq.com/wiki/index.php?title=%E5%88%86%E7%BB%84%E7%AE%A1%E7%90%86%E6%8E%A5%E5%8F%A3#.E7.A7.BB.E5.8A.A8.E7.94.A8.E6.88.B7.E5.88.86.E7.BB.84
                // {
                //    "openid":"OPENID",
                //    "to_groupid":108
                //}
                //返回数据
                //{
                //  "errcode":0,
                //  "errmsg":"ok"
                //} 
                m.Operation = "moveusergroup";
                m.PostUrl = string.Format("https://api.weixin.qq.com/cgi-bin/groups/members/update?access_token={0}", @m.AccessToken);
                return m.SendJson();
            }
            return "AccessToken 不能为空";
           
        }
        public static MediaObject Get_MediaObject(string json)
        {
            MediaObject mediaobj = new MediaObject();
            // Only deserializes JSON the caller already holds; no request is made.
            JsonOprate.GetPro<MediaObject>(mediaobj, json);
            return mediaobj;
        }

        /// <summary>
        /// 分组管理 创建分组
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        public static string Create_UserGroup(UserGroupMessage m)
        {
            if (!string.IsNullOrEmpty(m.AccessToken))
            {
                // PostUrl and Operation are set on the caller's object before posting. The return
                // value is the raw reply, or the empty-token message.
                m.PostUrl = string.Format("https://api.weixin.qq.com/cgi-bin/groups/create?access_token={0}", @m.AccessToken);
                m.Operation = "insert";
                return m.SendJson();
            }
            return "AccessToken 不能为空";
        }

        /// <summary>
        /// 获取媒体文件
        /// File--不支持
        /// 视频文件不支持下载
        /// 请注意：视频文件不支持下载，调用该接口需http协议。
        /// </summary>
        /// <param name="access_token"></param>
        /// <param name="media_id"></param>
        /// <returns></returns>
        public static string Get_Media(string access_token, string media_id, string FileName)
        {
            // This endpoint uses plain http. The download result follows SaveFileFromUrl's return
            // convention.
            string Url = string.Format("http://file.api.weixin.qq.com/cgi-bin/media/get?access_token={0}&media_id={1}", @access_token, @media_id);

            return SaveFileFromUrl(FileName, Url);
        }

        /// <summary>
        /// get请求
        /// </summary>
        /// <param name="sendURL">请求的地址</param>
        /// <returns></returns>
        private static string get_send(string sendURL)
        {
            // The whole body is read into a string with no status or error check here. Callers
            // detect failures when they parse the JSON.
            HttpWebResponse myResponse = HttpWebResponseUtility.CreateGetHttpResponse(sendURL, 30000, "", null);
            StreamReader sr = new StreamReader(myResponse.GetResponseStream());
            string Initial_urlContent = sr.ReadToEnd();
            myResponse.Close();
            return Initial_urlContent;
        }

        /// <summary>
        /// 新增临时素材 需要token uploadFiles  uploadAndGetNextFileNum
        /// Post文件请求代码
        /// </summary>
        public static string UploadFile(string accesstoken, string type, string filename)
        {
            // The whole file is read into memory first, and Convert.ToInt32 limits this to files
            // whose length fits in an int.
            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
            BinaryReader r = new BinaryReader(fs);
            byte[] postData = r.ReadBytes(Convert.ToInt32(fs.Length));

            // The boundary is a run of dashes plus the current tick count in hex, so it differs
            // between calls.
            string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");

            WebRequest req = WebRequest.Create(HttpWebResponseUtility.MapUrl("http://file.api.weixin.qq.com/cgi-bin/media/upload?access_token=" + accesstoken + "&type=" + type));
            req.Method = "POST";
            req.ContentType = "multipart/form-data; boundary=" + boundary;
            StringBuilder sb = new StringBuilder();
            sb.Append("--");
            sb.Append(boundary);
            sb.Append("\r\n");
            // The part header names the form field media and includes the full filename string
            // passed in, plus a filelength value.
            sb.Append("Content-Disposition: form-data; name=\"media\"; filename=\"" + filename + "\"" + "; filelength=\"" + fs.Length + "\"");
            sb.Append("\r\n");
            //获取文件类型
            string mimeType = Path.GetExtension(filename);
            string contentType = string.Empty;
            // The extension match is case-sensitive. ".JPG" or ".png" match no case and leave the
            // Content-Type header empty.
            switch (mimeType)
            {
                case ".jpg":
                    contentType = "application/x-jpg";
                    break;
                case ".gif":
                    contentType = "image/gif";
                    break;
                case ".jpeg":
                    contentType = "image/jpeg";
                    break;
                case ".mp4":
                    contentType = "video/mpeg4";
                    break;
                case ".avi":
                    contentType = "video/avi";
                    break;
                case ".mp3":
                    contentType = "audio/mp3";
                    break;
            }
            sb.Append("Content-Type: " + contentType);
            sb.Append("\r\n\r\n");

            string fileHeader = sb.ToString();

            byte[] fileHeaderBytes = Encoding.UTF8.GetBytes(fileHeader);

            byte[] boundaryBytes = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");

            // ContentLength must equal the exact byte count written: header bytes + file bytes +
            // closing boundary. For example, a 120-byte header, a 5000-byte file and a 50-byte
            // trailer give 5170.
            long length = fileHeaderBytes.Length + fs.Length + boundaryBytes.Length;
            req.ContentLength = length;

            // The writes must stay in the order header, data, closing boundary to match the length
            // set above.
            Stream requestStream = req.GetRequestStream();

            // 写入文件

            requestStream.Write(fileHeaderBytes, 0, fileHeaderBytes.Length);
            requestStream.Write(postData, 0, postData.Length);
            requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);

            // The request stream is closed before GetResponse so the body is complete. The file
            // stream and reader are released here because the bytes are already held in postData.
            requestStream.Close();
            fs.Close();
            fs.Dispose();
            r.Close();

            //发送请求并获取相应回应数据
            WebResponse res = req.GetResponse();
            //直到request.GetResponse()程序才开始向目标网页发送Post请求
            StreamReader sr = new StreamReader(res.GetResponseStream(), Encoding.UTF8);
            //返回结果网页（html）代码
            string content = sr.ReadToEnd().Trim();
            // The reply is read as UTF-8 and trimmed, and the JSON text is returned without
            // interpretation.
            sr.Close();
            sr.Dispose();
            //关闭
            if (res != null)
            {
                res.Close();
                res = null;
            }
            if (req != null)
            {
                req = null;
            }

            return content;
        }
        /// <summary>
        /// 上传图文消息素材文件
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        public static string UploadNews(NewsMessage m)
        {
            if (!string.IsNullOrEmpty(m.AccessToken))
            {
                // The news article is posted as JSON through SendJson. The result is the raw
                // reply, or the empty-token message.
                m.PostUrl = string.Format("https://api.weixin.qq.com/cgi-bin/media/uploadnews?access_token={0}", @m.AccessToken);
                return m.SendJson();
            }
            return "AccessToken 不能为空";
        }
        /// <summary>
        /// 从URL获取文件
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="Url"></param>
        /// <returns></returns>
        public static string SaveFileFromUrl(string FileName, string Url)
        {
            WebResponse response = null;
            Stream stream = null;

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(HttpWebResponseUtility.MapUrl(Url));

                // protocol 权限不够，需要加上这句代码
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls;
                // The SecurityProtocol set just above is process-wide, so it changes the allowed
                // TLS versions for every later request in the application.
                response = request.GetResponse();
                stream = response.GetResponseStream();
                // Any content type not starting with text/ is treated as a file and saved. Text
                // responses such as JSON error bodies are returned as their string content instead
                // of being saved. A null ContentType would throw, and the catch returns that
                // exception's text.
                if (!response.ContentType.ToLower().StartsWith("text/"))
                {
                    if (!SaveBinaryFile(response, FileName)) return "文件保存失败";
                }
                else
                {
                    string buffer;
                    StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                    buffer = reader.ReadToEnd();
                    response.Close();
                    return buffer;
                }

            }
            catch (Exception ex)
            {
                // Failures are returned as the exception's full text rather than thrown, so
                // callers always get a string.
                return ex.ToString();
            }
            // "complete" is reached only after a binary save that succeeded.
            return "complete";
        }
        /// <summary>
        /// 客服消息发送
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        public static string Send_CustomerServiceMessage(CustomerServiceMessage m)
        {
            if (!string.IsNullOrEmpty(m.AccessToken))
            {
                //客服消息发送
                // http://mp.weixin.qq.com/wiki/index.php?title=%E5%8F%91%E9%80%81%E5%AE%A2%E6%9C%8D%E6%B6%88%E6%81%AF
                //{      
                //    "touser":"OPENID",      
                //    "msgtype":"text",      
                //    "text":      {           "content":"Hello World"      }
                //}
                //        通过服务器配置响应此请求应答用户发送请求如果有内容可以直接响应输出。要支持微信回调还需要扩展RESTful服务器的对应的Post函数。
                //        微信会根据消息类型向这个URL发出4种请求：文字语音位置图片。消息分为文本消息图片语音视频图文消息音乐消息消息。
                //        发送客户消息时有48小时限制如果回复消息和调用接口发送消息里有一个使限制解除为了使客服可以更准确选择或正确回应客户最好采用48小时内轮流回复的方式
                m.PostUrl = "https://api.weixin.qq.com/cgi-bin/message/custom/send?access_token=" + m.AccessToken;
                // The message object is posted as JSON to the custom send endpoint, and the raw
                // reply is returned.
                return m.SendJson();
            }
            return "AccessToken 不能为空";
        }

        /// <summary>
        /// 根据OpenID列表群发消息
        /// 备注：群发视频消息本质上和群发其他消息一样，需要调用两次接口：
        ///1. 调用素材管理接口上传视频获取mediaid，
        /// 2. 使用群发接口向用户发送消息。
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        public static string Send_MassMessageByOpenID(MassMessage m)
        {
            if (!string.IsNullOrEmpty(m.AccessToken))
            {
                //群发消息-对分组群发/对openid发送
                //群发接口和原创校验http://mp.weixin.qq.com/wiki/index.php?title=%E7%BE%A4%E5%8F%91%E6%8E%A5%E5%8F%A3%E5%92%8C%E5%8E%9F%E5%88%9B%E6%A0%A1%E9%AA%8C
                //{ 
                //   "touser":[      \"OPENID1\",
                //   \"OPENID2\"    
                //    ],   
                //    \"mpnews\":{      
                //        \"media_id\":\"123dsdajkasd231jhksad\"   
                //    },  
                //    \"msgtype\":\"mpnews\"   
                //}
                //群发视频消息本质上和群发其他消息一样，需要调用两次接口：1. 调用素材管理接口上传视频获取mediaid，2. 使用群发接口向用户发送消息。
                if (m.MsgType == "video")
                {
                    // Get_VideoMedia overwrites Operation and PostUrl on this same object, so both
                    // must be set again afterwards, as the next lines do. A failed upload leaves
                    // MediaId as an empty string, and the send still goes ahead.
                    m.MediaId = Get_VideoMedia(m);
                }
                m.Operation = "sendbyopenid";
                m.PostUrl = "https://api.weixin.qq.com/cgi-bin/message/mass/send?access_token=" + m.AccessToken;
                return m.SendJson();
            }
            return "AccessToken 不能为空";
        }

        /// <summary>
        /// 根据分组进行群发【订阅号不可用，服务号认证后可用】
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        public static string Send_MassMessageByGroup(MassMessage m)
        {
            if (!string.IsNullOrEmpty(m.AccessToken))
            {
                //群发消息-对分组群发/对openid发送
                //群发接口和原创校验http://mp.weixin.qq.com/wiki/index.php?title=%E7%BE%A4%E5%8F%91%E6%8E%A5%E5%8F%A3%E5%92%8C%E5%8E%9F%E5%88%9B%E6%A0%A1%E9%AA%8C
                //{ 
                //   "touser":[      \"OPENID1\",
                //   \"OPENID2\"    
                //    ],   
                //    \"mpnews\":{      
                //        \"media_id\":\"123dsdajkasd231jhksad\"   
                //    },  
                //    \"msgtype\":\"mpnews\"   
                //}
                //群发视频消息本质上和群发其他消息一样，需要调用两次接口：1. 调用素材管理接口上传视频获取mediaid，2. 使用群发接口向用户发送消息。
                if (m.MsgType == "video")
                {
                    // Same two-step video handling as the openid variant; only the operation name
                    // and the sendall endpoint differ.
                    m.MediaId = Get_VideoMedia(m);
                }
                m.Operation = "sendbygroup";
                m.PostUrl = "https://api.weixin.qq.com/cgi-bin/message/mass/sendall?access_token=" + m.AccessToken;
                return m.SendJson();
            }
            return "AccessToken 不能为空";
        }
        /// <summary>
        /// 群发的视频消息方式
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        private static string Get_VideoMedia(MassMessage m)
        {
            string resource = string.Empty;

            // Posts the message to the video upload endpoint and returns the new media_id, or ""
            // if JsonOprate reports an error.
            m.Operation = "getnewvideomedia";
            m.PostUrl = "https://file.api.weixin.qq.com/cgi-bin/media/uploadvideo?access_token=" + m.AccessToken;
            resource = m.SendJson();

            if (!JsonOprate.IsError(resource))
            {
                return JsonOprate.GetValue("media_id", resource);
            }
            else
            {
                return "";
            }
        }
        private static bool SaveBinaryFile(WebResponse response, string FileName)
        {
            bool Value = true;
            byte[] buffer = new byte[1024];
            Stream outStream = null;
            try
            {
                // An existing file at FileName is deleted first, so the download replaces it.
                if (File.Exists(FileName))
                    File.Delete(FileName);
                outStream = File.Create(FileName);
                Stream inStream = response.GetResponseStream();
                int l;
                do
                {
                    // Copies in 1024-byte chunks until Read returns 0. Any exception, including a
                    // failed delete or create, makes the method return false.
                    l = inStream.Read(buffer, 0, buffer.Length);
                    if (l > 0)
                        outStream.Write(buffer, 0, l);
                } while (l > 0);
                outStream.Close();
                inStream.Close();
            }
            catch
            {
                Value = false;
            }
            finally
            {
                // The finally block closes the output even when the copy throws. Closing an
                // already closed stream again has no effect.
                if (outStream != null) outStream.Close();
            }
            return Value;
        }
        /// <summary>
        /// 处理百度转换的坐标位置
        /// {"result":[{"x":118.000000,"y":40.000000}],"status":0}	
        /// </summary>
        /// <param name="Longitude"></param>
        /// <param name="Latitude"></param>
        /// <param name="ak"></param>

        public static UserMessageObject Get_baiduApi(string Longitude, string Latitude, string ak)
        {
            //	http://api.map.baidu.com/geoconv/v1/?coords=114.21892734521,29.575429778924&from=1&to=5&ak=YOUR_AK
            string Url = string.Format("http://api.map.baidu.com/geoconv/v1/?coords={0},{1}&from=3&to=5&ak={2}", @Longitude, @Latitude, ak);

            // The coordinates go into the query as longitude then latitude, followed by the
            // caller's ak value.
            string resource = get_send(Url);
            UserMessageObject messageobj = new UserMessageObject();
            try
            {
                // The reply is parsed by text search, not as JSON. Quotes are stripped, x is taken
                // from "x:" up to "y:", and y from "y:" up to the next "}", with commas removed.
                // For {"result":[{"x":118.000000,"y":40.000000}],"status":0}, this gives x
                // "118.000000" and y "40.000000".
                resource = resource.Replace("\"", "");
                //解析序列化字符串 {"result":[{x:115.044386,y:38.052780}],status:0}
                int startindex = resource.IndexOf("x:");
                int centerindex = resource.IndexOf("y:");
                // Only the first x/y pair is read. If either marker is missing, the -1 index makes
                // IndexOf or Substring throw, and the catch sets IsError.
                int lastindex = resource.IndexOf("}", centerindex);
                string X = resource.Substring(startindex, centerindex - startindex).Replace("x:", "").Replace(",", "");
                string Y = resource.Substring(centerindex, lastindex - centerindex).Replace("y:", "").Replace(",", "");
                messageobj.x = X;
                messageobj.y = Y;
            }
            catch { messageobj.IsError = true; }
            return messageobj;
        }

    }
}
