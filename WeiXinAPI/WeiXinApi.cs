/*
 * Maps JSON replies from a remote API onto model objects, and builds or parses the message texts
 * sent to and from it. JsonOprate.GetPro first calls IsError on the raw text. On success it copies
 * each top-level JSON field whose key matches a public property onto the target, and hands nested
 * values to the JsonDate or UserGroupListObject constructors. On error it fills only IsError,
 * errcode and errmsg from JsonObject. UserGroupListObject calls GetPro once per group, so the two
 * call each other. LocationMessage reads and writes an XML event, while MassMessage and
 * MenuMessage return JSON bodies through GetJson.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Web;

namespace WeiXinAPI
{
    #region Json 的操作
      /// <summary>
      /// Json 的操作
      /// </summary>
    public class JsonOprate
    {
        /// <summary>
        /// 获取对象的值
        /// </summary>
        /// <param name="p">要填充的对象</param>
        /// <param name="jsonstr">Json 字符串</param>
        static public void GetPro<T>(T p, string jsonstr) where T : JsonObject
        {
            // IsError is a text search, not a parse. A reply counts as an error only when it
            // mentions errcode and lacks the exact text "errcode":0, so a success reply with no
            // errcode key at all takes the copy path.
            if (!IsError(jsonstr))
            {
                // GetType gives the runtime type, so the properties of the actual subclass are
                // listed, including the inherited IsError, errcode and errmsg.
                System.Reflection.PropertyInfo[] properties = p.GetType().GetProperties(); //得到此模型的共有属
                string strValue = string.Empty;
                // Cleared before copying, so an object reused after an error reply loses its old
                // flag. errcode and errmsg keep their earlier values unless the new JSON carries
                // those keys.
                p.IsError = false;
                foreach (System.Reflection.PropertyInfo item in properties)//循环
                {
                    // Parsed again for each property. Invalid JSON, or a root that is not an
                    // object, throws here, and GetPro does not catch it.
                    var result = Newtonsoft.Json.Linq.JObject.Parse(jsonstr);

                    // The JObject indexer matches the key exactly, including case. A missing key
                    // gives null and leaves the property as it was.
                    object o = result[item.Name];
                    if (o != null)
                    {
                        // Only string, JsonDate and UserGroupListObject properties are filled,
                        // compared by full type name. Properties of other types, such as the bool
                        // IsError, are skipped even when a key of that name exists.
                        if (p.GetType().GetProperty(item.Name).PropertyType.FullName == "System.String")
                        {
                            // JToken.ToString gives a string value without quotes and a number as
                            // its digits, so {"total":2} sets total to "2". An object or array
                            // value becomes its indented JSON text.
                            strValue = o.ToString().Trim('\"');
                            p.GetType().GetProperty(item.Name).SetValue(p, strValue, null);

                        }

                        // The token's JSON text is handed to JsonDate, which parses it again. For
                        // example, data {"openid":["a","b"]} gives a JsonDate with two ids.
                        if (p.GetType().GetProperty(item.Name).PropertyType.FullName == "WeiXinAPI.JsonDate")
                        {
                            strValue = o.ToString();
                            JsonDate jd = new JsonDate(strValue);
                            p.GetType().GetProperty(item.Name).SetValue(p, jd, null);
                        }

                        // The groups array is passed as indented text with line breaks and spaces,
                        // which UserGroupListObject strips before splitting it.
                        if (p.GetType().GetProperty(item.Name).PropertyType.FullName == "WeiXinAPI.UserGroupListObject")
                        {
                            strValue = o.ToString();
                            UserGroupListObject jd = new UserGroupListObject(strValue);
                            p.GetType().GetProperty(item.Name).SetValue(p, jd, null);
                        }
                    }
                }
            }
            else
            {
                // Error path: only IsError, errcode and errmsg change, and every other property
                // keeps its previous value.
                var result = Newtonsoft.Json.Linq.JObject.Parse(jsonstr);
                p.IsError = true;
                // The code is stored as text, so 40001 becomes "40001".
                object o = result["errcode"];
                if (o != null)
                    p.errcode = o.ToString();
                object o2 = result["errmsg"];
                if (o2 != null)
                    p.errmsg = o2.ToString();
            }
        }


        /// <summary>
        /// 获取错误信息
        /// </summary>
        public static ErrorMessageObject GetError(string jsonStr)
        {
            // Returns a new object with no IsError check, so a success reply carrying errcode 0
            // yields errcode "0" and its errmsg. Absent keys leave the fields null.
            ErrorMessageObject error = new ErrorMessageObject();
            var result = Newtonsoft.Json.Linq.JObject.Parse(jsonStr);
            object x1 = result["errcode"];
            if (x1 != null)
                error.errcode = x1.ToString();
            object x2 = result["errmsg"];
            if (x2 != null)
                error.errmsg = x2.ToString(); 
            return error;
        }


        /// <summary>
        /// 取Json 值
        /// </summary>
        public static string GetValue(string name, string json)
        {
            // Looks only at top-level keys, so nested fields are not found by name.
            var result = Newtonsoft.Json.Linq.JObject.Parse(json);
            object x1 = result[name];
            if (x1 != null)
            {
                // A number such as 7200 comes back as "7200", and an object or array comes back as
                // its indented JSON text.
                return x1.ToString().Trim('\"');
            }
            else
            {
                // A missing key and a key holding an empty string both return empty, so callers
                // cannot tell them apart.
                return string.Empty;
            } 

        }

        /// <summary>
        /// Examples: {"errcode":0,"errmsg":"ok"} gives false, {"errcode":40013} gives true, and
        /// {"errcode": 0} with a space gives true, because the match is literal text. The word
        /// errcode anywhere, even inside a value, also counts. A null string throws from Contains.
        /// </summary>
        public static bool IsError(string jsonstr)
        {
            if (jsonstr.Contains("errcode"))
            {
                if (!jsonstr.Contains("\"errcode\":0"))
                {
                    return true;
                }
            }
            return false;
        }
    } 
    #endregion
   

    #region Json 对象
    
    /// <summary>
    /// JsonObject
    /// </summary>
    public abstract class JsonObject
    {
        /// <summary>
        /// 操作是否出现错误

        /// </summary>
        public bool IsError
        {
            get { return _iserror; }
            set { _iserror = value; }
        }
        /// <summary>
        /// Starts false. GetPro sets it to false before a success copy and to true on an error
        /// reply.
        /// </summary>
        private bool _iserror;


        /// <summary>
        /// 错误代码
        /// </summary>
        public string errcode
        {
            get { return _errcode; }
            set { _errcode = value; }
        }
        private string _errcode;

        /// <summary>
        /// 错误信息
        /// </summary>
        public string errmsg
        {
            get { return _errmsg; }
            set { _errmsg = value; }
        }
        private string _errmsg;
    }


    /// <summary>
    /// 异常消息模型
    /// </summary>
    public class ErrorMessageObject
    {
        /// <summary>
        /// 错误代码
        /// </summary>
        public string errcode
        {
            get { return _errcode; }
            set { _errcode = value; }
        }
        /// <summary>
        /// Filled by JsonOprate.GetError. It does not derive from JsonObject, so GetPro's type
        /// constraint rejects it.
        /// </summary>
        private string _errcode;

        /// <summary>
        /// 错误信息
        /// </summary>
        public string errmsg
        {
            get { return _errmsg; }
            set { _errmsg = value; }
        }
        private string _errmsg; 
    }

    /// <summary>
    /// 用户消息模型
    /// </summary>
    public class UserMessageObject : JsonObject
    {
        /// <summary>
        /// subscribe
        /// </summary>
        public string subscribe
        {
            get { return _subscribe; }
            set { _subscribe = value; }
        }
        /// <summary>
        /// Every property here is a string, so numeric JSON values such as 1 reach GetPro's string
        /// branch and are stored as "1".
        /// </summary>
        private string _subscribe;

        /// <summary>
        /// openid
        /// </summary>
        public string openid
        {
            get { return _openid; }
            set { _openid = value; }
        }
        private string _openid;

        /// <summary>
        /// nickname
        /// </summary>
        public string nickname
        {
            get { return _nickname; }
            set { _nickname = value; }
        }
        private string _nickname;


        /// <summary>
        /// sex
        /// </summary>
        public string sex
        {
            get { return _sex; }
            set { _sex = value; }
        }
        private string _sex;

        /// <summary>
        /// language
        /// </summary>
        public string language
        {
            get { return _language; }
            set { _language = value; }
        }
        private string _language;

        /// <summary>
        /// city
        /// </summary>
        public string city
        {
            get { return _city; }
            set { _city = value; }
        }
        private string _city;

        /// <summary>
        /// province
        /// </summary>
        public string province
        {
            get { return _province; }
            set { _province = value; }
        }
        private string _province;

        /// <summary>
        /// 国家
        /// </summary>
        public string country
        {
            get { return _country; }
            set { _country = value; }
        }
        private string _country;

        /// <summary>
        /// 用户头像
        /// </summary>
        public string headimgurl
        {
            get { return _headimgurl; }
            set { _headimgurl = value; }
        }
        private string _headimgurl;

        /// <summary>
        /// 关注时间

        /// </summary>
        public string subscribe_time
        {
            get { return _subscribe_time; }
            set { _subscribe_time = value; }
        }
        private string _subscribe_time;


        /// <summary>
        /// status
        /// </summary>
        public string status
        {
            get { return _status; }
            set { _status = value; }
        }
        private string _status;

        /// <summary>
        /// x
        /// </summary>
        public string x
        {
            get { return _x; }
            set { _x = value; }
        }
        /// <summary>
        /// Set by GetPro only when the reply has a key spelled exactly x, and the same holds for y
        /// below.
        /// </summary>
        private string _x;


        /// <summary>
        /// y
        /// </summary>
        public string y
        {
            get { return _y; }
            set { _y = value; }
        }
        private string _y;
    } 

    /// <summary>
    /// MediaFile 返回的媒体文件
    /// </summary>
    public class MediaFileObject : JsonObject
    {
        /// <summary>
        ///  媒体文件类型，分别有图片（image）、语音（voice）、视频（video）和缩略图（thumb）,主要用于视频与音乐格式的缩略图
        /// </summary>
        public string type
        {
            get { return _type; }
            set { _type = value; }
        }
        /// <summary>
        /// A plain string, so any type name the reply carries is stored without checking.
        /// </summary>
        private string _type;

        /// <summary>
        /// 媒体文件上传
        /// </summary>
        public string media_id
        {
            get
            {
                return _media_id;
            }
            set { _media_id = value; }
        }
        private string _media_id;

        /// <summary>
        /// 媒体文件上传时间
        /// </summary>
        public string created_at
        {
            get { return _created_at; }
            set { _created_at = value; }
        }
        private string _created_at;

    }

    /// <summary>
    /// 基础接口，获取Access Token 对象
    /// </summary> 
    public class AccessTokenObject : JsonObject
    {
        /// <summary>
        /// 获取到的凭证
        /// </summary>
        public string access_token
        {
            get
            {
                return _access_token;
            }
            set
            {
                _access_token = value;
            }
        }
        private string _access_token;

        /// <summary>
        /// 凭证有效时间，单位：秒
        /// </summary>
        public string expires_in
        {
            get
            {
                return _expires_in;
            }
            set
            {
                _expires_in = value;
            }
        }
        /// <summary>
        /// Kept as text, so any time arithmetic needs a conversion first, for example "7200" to
        /// 7200.
        /// </summary>
        private string _expires_in;

    }


    /// <summary>
    /// 获取用户列表
    /// </summary>  

    public class OpenIdListObject : JsonObject
    {
        /// <summary>
        /// 关注该公众账号的总用户数
        /// </summary>
        public string total
        {
            get { return _total; }
            set { _total = value; }
        }
        private string _total;

        /// <summary>
        /// 拉取的OPENID个数，最大值为10000
        /// </summary>
        public string count
        {
            get { return _count; }
            set { _count = value; }
        }
        private string _count;


        /// <summary>
        /// 数据
        /// </summary>
        public JsonDate data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
            }
        }
        /// <summary>
        /// Filled by GetPro's JsonDate branch, which is the only non-string property type this
        /// class uses.
        /// </summary>
        private JsonDate _data;

        /// <summary>
        /// 拉取列表的最后一个用户的OPENID
        /// </summary>
        public string next_openid
        {
            get { return _next_openid; }
            set { _next_openid = value; }
        }
        private string _next_openid;

    }

    /// <summary>
    /// 获取用户基本信息
    /// </summary> 
    public class UserDetailsObject : JsonObject
    {
        /// <summary>
        /// 用户是否订阅该公众号标识，值为0时，
        /// </summary>
        public string subscribe
        {
            get { return _subscribe; }
            set { _subscribe = value; }
        }
        private string _subscribe;

        /// <summary>
        /// 用户的标识，对当前公众号唯一
        /// </summary>
        public string openid
        {
            get { return _openid; }
            set { _openid = value; }
        }
        private string _openid;

        /// <summary>
        /// 昵称
        /// </summary>
        public string nickname
        {
            get { return _nickname; }
            set { _nickname = value; }
        }
        private string _nickname;


        /// <summary>
        /// 性别，1.男 2.女
        /// </summary>
        public string sex
        {
            get { return _sex; }
            set { _sex = value; }
        }
        private string _sex;

        /// <summary>
        /// 用户的语言，简体中文为zh_CN
        /// </summary>
        public string language
        {
            get { return _language; }
            set { _language = value; }
        }
        private string _language;

        /// <summary>
        /// 城市
        /// </summary>
        public string city
        {
            get { return _city; }
            set { _city = value; }
        }
        private string _city;

        /// <summary>
        /// 省份
        /// </summary>
        public string province
        {
            get { return _province; }
            set { _province = value; }
        }
        private string _province;

        /// <summary>
        /// 国家，如中国为CN
        /// </summary>
        public string country
        {
            get { return _country; }
            set { _country = value; }
        }
        private string _country;

        /// <summary>
        /// 用户头像，最后一个数值代表正方形头像大小（有0、46、64、96、132数值可选，0代表640*640正方形头像），用户没有头像时该项为空
        /// </summary>
        public string headimgurl
        {
            get { return _headimgurl; }
            set { _headimgurl = value; }
        }
        private string _headimgurl;

        /// <summary>
        /// 关注时间

        /// </summary>
        public string subscribe_time
        {
            get { return _subscribe_time; }
            set { _subscribe_time = value; }
        }
        private string _subscribe_time;


        /// <summary>
        /// 用户所在的分组ID
        /// </summary>
        public string groupid
        {
            get { return _groupid; }
            set { _groupid = value; }
        }
        /// <summary>
        /// Stored as text, for example a numeric id 2 becomes "2".
        /// </summary>
        private string _groupid; 
    }

    /// <summary>
    /// 获取媒体文件  对象
    /// </summary> 
    public class MediaObject : JsonObject
    {
        /// <summary>
        /// 媒体文件类型，分别有图片（image）、语音（voice）、视频（video），普通文件(file)
        /// </summary>
        public string type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }
        private string _type;
         

        /// <summary>
        /// 媒体文件上传后，获取标识
        /// </summary>
        public string media_id
        {
            get
            {
                return _media_id;
            }
            set { _media_id = value; }
        }
        /// <summary>
        /// Passed unchanged from the reply text; no format is checked here.
        /// </summary>
        private string _media_id;


        /// <summary>
        /// 媒体文件上传时间戳
        /// </summary>
        public string created_at
        {
            get { return _created_at; }
            set { _created_at = value; }
        }
        private string _created_at;

    }

    /// <summary>
    /// 创建分组
    /// </summary> 
    public class UserGroupObject : JsonObject
    {
        /// <summary>
        /// 分组列表
        /// </summary>
       public UserGroupListObject groups
        {
            // Filled by GetPro's UserGroupListObject branch when the reply has a groups key.
            get;
            set;
        }
    }

    /// <summary>
    /// UserGroupListObject
    /// </summary>
    public class UserGroupListObject : JsonObject
    {
        /// <summary>
        /// Starts as an empty list, so it is never null when the constructor receives null.
        /// </summary>
        public List<UserGroup> list = new List<UserGroup>();
        /// <summary>
        /// Worked example: indented [{"id":0,"name":"A","count":2},{"id":1,"name":"B","count":5}]
        /// loses its brackets, line breaks and spaces, then its outer braces. It is then split into
        /// "id":0,"name":"A","count":2 and "id":1,"name":"B","count":5, and each part is parsed
        /// separately.
        /// </summary>
        public UserGroupListObject(string jsonStr)
        {
            if (jsonStr != null)
            {
                // The text is split by hand rather than parsed. Any group name containing "},{",
                // spaces, or a leading or trailing bracket or brace will be cut or changed.
                //去掉头尾符
                string str = jsonStr.Trim(new char[] { '[' }).Trim(new char[] { ']' }).Replace(Environment.NewLine, "").Replace(" ", "");
                str = str.TrimStart(new char[] { '{' });
                str = str.TrimEnd(new char[] { '}' });
                // The pattern has no quantifier or whitespace, so it matches the literal three
                // characters }, { with nothing between them. IgnorePatternWhitespace has no effect
                // on it.
                string[] results = System.Text.RegularExpressions.Regex.Split(str, "},{",  System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace);
                UserGroup item = null;
                // An empty array "[]" trims to an empty string, and Split then returns one empty
                // part. That part still goes through GetPro as "{  }", adding a single group whose
                // fields are all null.
                list = new List<UserGroup>();
                foreach (string part in results)
                {
                    item = new UserGroup();
                    // Each part goes through the full GetPro path, so numeric id and count become
                    // text, and a part containing errcode is marked IsError.
                    JsonOprate.GetPro(item, "{ " + part + " }");
                    list.Add(item);
                }
            }
        }
         
    }

    /// <summary>
    /// 组对象
    /// </summary>
    public class UserGroup: JsonObject
    {
        /// <summary>
        /// 组的ID
        /// </summary>
        public string id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }
        /// <summary>
        /// Text of the JSON id, for example 0 becomes "0".
        /// </summary>
        private string _id;

        /// <summary>
        /// 组名
        /// </summary>
        public string name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        private string _name;

        /// <summary>
        /// 组下的用户个数
        /// </summary>
        public string count
        {
            get
            {
                return _count;
            }
            set
            {
                _count = value;
            }
        }
        private string _count;

    }

    /// <summary>
    /// Json 多个OpenId 的时候，拆分方式
    /// </summary>
    public class JsonDate
    {

        /// <summary>
        /// jsonDateString
        /// </summary>
        public string JsondateStr = string.Empty;

        /// <summary>
        /// openid字符串
        /// </summary>
        public string OpenIdStr = string.Empty;

        /// <summary>
        /// openidJson 多个OpenId 数组
        /// </summary>
        public string[] Openids = new string[] { };

        /// <summary>
        /// 多个OpenId 的数组，原始格式"ssssss","bbbbbbb"
        /// </summary>
        public string OpenidArrayStr = string.Empty;


        /// <summary>
        /// Worked example: {"openid":["a1","b2"]} keeps the indented array text in OpenIdStr, gives
        /// 'a1','b2' in OpenidArrayStr and gives {"a1","b2"} in Openids. Without an openid key, all
        /// fields keep their empty defaults.
        /// </summary>
        public JsonDate(string _jsondatestr)
        {
            JsondateStr = _jsondatestr;
            // Throws if the text is not a JSON object, and GetPro does not catch that.
            var result = Newtonsoft.Json.Linq.JObject.Parse(JsondateStr);
            object o = result["openid"];
            if (o != null)
            {
                OpenIdStr = o.ToString();

                //原始格式
                string json = o.ToString().Trim(new char[] { '[' }).Trim(new char[] { ']' }).Trim();
                // Double quotes are turned into single quotes to give a list such as 'a','b' for
                // use inside other text. Spaces and line breaks are removed as well.
                OpenidArrayStr = json.Replace("\"", "'").Replace(Environment.NewLine, "").Replace(" ", "");
                //二次处理得到数组形式

                Openids = json.Replace("\"", "").Replace(Environment.NewLine, "").Replace(" ", "").Trim().Split(new char[] { ',' });
            }


        }

    }
   
    /// <summary>
    /// Ticket
    /// </summary> 
    public class Ticket: JsonObject
    {
        /// <summary>
        /// 网页授权接口调用凭证
        /// </summary>
        public string ticket
        {
            get { return _ticket; }

            set { _ticket = value; }
        }
        /// <summary>
        /// Stored as returned, with no decoding.
        /// </summary>
        private string _ticket;

        /// <summary>
        /// 凭证有效时间，单位：秒
        /// </summary>
        public string expire_seconds
        {
            get { return _expire_seconds; }
            set { _expire_seconds = value; }
        }
        /// <summary>
        /// Text of the JSON number, converted by the caller if needed.
        /// </summary>
        private string _expire_seconds;

    }
    #endregion


    #region 消息
    /// <summary>
    /// LocationMessage
    /// </summary> 
    public class LocationMessage : Message
    {
        /// <summary>
        /// Parse later overwrites MsgType with whatever the XML carries, so this value holds only
        /// for objects built by hand.
        /// </summary>
        public LocationMessage()
        {
            MsgType = MessageType.Location;
            Direction = MessageDirection.Send;


        }


        /// <summary>
        /// All eight child elements must be present. The first missing one returns false, but
        /// fields already read keep their new values, so a false result can leave the object partly
        /// filled. Any exception, including a malformed document, is caught and turned into false.
        /// </summary>
        public override bool Parse(string xmlMessageString)
        {
            if (String.IsNullOrEmpty(xmlMessageString))
                return false;

            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external resources that the document
                // refers to.
                doc.XmlResolver = null;
                doc.LoadXml(xmlMessageString);
                XmlNode ele = doc.DocumentElement;
                if (ele != null)
                {
                    XmlNode node = null;
                    // A bare element name selects only a direct child of the root, so nested
                    // elements of the same name are ignored.
                    node = ele.SelectSingleNode("MsgType");
                    if (node == null)
                        return false;
                    MsgType = node.InnerText;

                    node = ele.SelectSingleNode("FromUserName");
                    if (node == null)
                        return false;
                    FromUserName = node.InnerText;

                    node = ele.SelectSingleNode("ToUserName");
                    if (node == null)
                        return false;
                    ToUserName = node.InnerText;

                    node = ele.SelectSingleNode("CreateTime");
                    if (node == null)
                        return false;
                    // "1400000000" becomes 1400000000, while empty or non-numeric text throws
                    // FormatException, which the catch turns into false.
                    CreateTime = Convert.ToInt64(node.InnerText);

                    node = ele.SelectSingleNode("Event");
                    if (node == null)
                        return false;
                    Event = node.InnerText;

                    node = ele.SelectSingleNode("Latitude");
                    if (node == null)
                        return false;
                    Latitude = node.InnerText;

                    node = ele.SelectSingleNode("Longitude");
                    if (node == null)
                        return false;
                    Longitude = node.InnerText;

                    node = ele.SelectSingleNode("Precision");
                    if (node == null)
                        return false;
                    Precision = node.InnerText;

                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        public override string ToString()
        {
            // Uses the same element names that Parse reads, so the output of ToString parses back
            // into the same values. CreateTime is written without CDATA because it is a number.
            string template = @"<xml>"
              + Environment.NewLine
              + "<ToUserName><![CDATA[{0}]]></ToUserName>"
              + Environment.NewLine
              + "<FromUserName><![CDATA[{1}]]></FromUserName>"
              + Environment.NewLine
              + "<CreateTime>{2}</CreateTime>"
              + Environment.NewLine
              + "<MsgType><![CDATA[{3}]]></MsgType>"
              + Environment.NewLine
              + "<Event><![CDATA[{4}]]></Event>"
              + Environment.NewLine
              + "<Latitude><![CDATA[{5}]]></Latitude>"
              + Environment.NewLine
              + "<Longitude><![CDATA[{6}]]></Longitude>"
              + Environment.NewLine
              + "<Precision><![CDATA[{7}]]></Precision>"
              + Environment.NewLine
              + "</xml>";



            // The argument order must match placeholders {0} to {7} in the template, and
            // ToUserName comes first.
            return string.Format(template, ToUserName, FromUserName, CreateTime, MsgType, Event, Latitude, Longitude, Precision);
        }

    }


    /// <summary>
    /// MassMessage
    /// </summary> 
    public class MassMessage : Message
    {
        /// <summary>
        /// Chooses the body by Operation and then by lower-cased MsgType, both compared as exact
        /// text. Any other combination returns an empty string. If Operation is one of the two send
        /// values, MsgType must not be null or ToLower throws.
        /// </summary>
        public override string GetJson()
        {
            string json = string.Empty;//定义发送json

            #region 将openid 作为接收者
            if (Operation == "sendbyopenid")//将openid 作为接收者
            {
                switch (MsgType.ToLower())
                {
                    //图文消息

                    case "news":
                        // ToUserName is inserted without quotes, so it must already be a JSON
                        // array literal, such as the OpenidArrayStr text wrapped in brackets with
                        // double quotes. Content, Title and Description are JSON-escaped.
                        json = "{\"touser\":" + ToUserName + ",\"mpnews\":{\"media_id\":\"" + MediaId + "\"},\"msgtype\":\"mpnews\"}";
                        break;

                    //文本消息
                    case "text":
                        // JavaScriptStringEncode escapes quotes, backslashes and control
                        // characters, so a Content of say "hi" is written as say \"hi\" and stays
                        // inside the JSON string.
                        json = " {\"touser\": " + ToUserName + ",\"msgtype\": \"text\",\"text\": {\"content\": \"" + HttpUtility.JavaScriptStringEncode(Content) + "\"}}";
                        break;

                    //语音消息
                    case "voice":
                        // MediaId is inserted without encoding, so it must contain no quote or
                        // backslash.
                        json = "{\"touser\":" + ToUserName + ",\"voice\":{\"media_id\":\"" + MediaId + "\"},\"msgtype\":\"voice\"}";
                        break;

                    //图片消息
                    case "image":
                        json = "{\"touser\":" + ToUserName + ",\"image\":{\"media_id\":\"" + MediaId + "\"},\"msgtype\":\"image\"}";
                        break;

                    //视频消息

                    case "video":
                        // When sent to openids, video uses the video key with title and
                        // description. The group form below uses mpvideo with only media_id.
                        json = " {\"touser\":" + ToUserName + ",\"video\":{\"media_id\":\"" + MediaId + "\",\"title\":\"" + HttpUtility.JavaScriptStringEncode(Title) + "\",\"description\":\"" + HttpUtility.JavaScriptStringEncode(Description) + "\"},\"msgtype\":\"video\"}";

                        break;
                }
            }

            #endregion


            #region 将分组作为接收者
            if (Operation == "sendbygroup")//将分组作为接收者
            {
                switch (MsgType.ToLower())
                {
                    //图文
                    case "news":
                        // GroupID is written as a quoted JSON string, whatever text it holds.
                        json = "{\"filter\":{\"group_id\":\"" + GroupID + "\"},\"mpnews\":{\"media_id\":\"" + MediaId + "\"},\"msgtype\":\"mpnews\"}";
                        break;

                    //文本消息
                    case "text":
                        json = "{\"filter\":{   \"group_id\":\"" + GroupID + "\"},\"text\":{   \"content\":\"" + HttpUtility.JavaScriptStringEncode(Content) + "\"},\"msgtype\":\"text\"}";
                        break;
                    //语音

                    case "voice":
                        json = "{\"filter\":{   \"group_id\":\"" + GroupID + "\"},\"voice\":{\"media_id\":\"" + MediaId + "\"},\"msgtype\":\"voice\"}";
                        break;
                    //图片

                    case "image":
                        json = "{  \"filter\":{    \"group_id\":\"" + GroupID + "\" }, \"image\":{    \"media_id\":\"" + MediaId + "\" },  \"msgtype\":\"image\"}";
                        break;

                    //视频
                    case "video":
                        json = "{\"filter\":{  \"group_id\":\"" + GroupID + "\"},\"mpvideo\":{   \"media_id\":\"" + MediaId + "\"}, \"msgtype\":\"mpvideo\"}";
                        break;
                }
            }

                //视频类素材
                if (Operation == "getnewvideomedia")
                {
                    // Built whatever MsgType is, because only Operation is checked.
                    json = "{\"media_id\": \"" + MediaId + "\",\"title\": \"" + HttpUtility.JavaScriptStringEncode(Title) + "\",\"description\": \"" + HttpUtility.JavaScriptStringEncode(Description) + "\"}";

                }
            #endregion
             
            return json;
        }
         
        public override string SendJson()
        {
            // Delegates entirely to Message.SendJson.
            return base.SendJson();
        }
         
    }

    /// <summary>
    /// MenuMessage
    /// </summary>

    public class MenuMessage : Message
    {
        /// <summary>
        /// Holds the caller's menu JSON unchanged, and GetJson returns it as given.
        /// </summary>
        private string _jsonstr = string.Empty;
        public MenuMessage(string jsonstr)
        {
            _jsonstr = jsonstr;
        }

        public override string GetJson()
        {
            // No parsing or validation is done, so a malformed string is passed on as it is.
            return _jsonstr;
        }


        public override string SendJson()
        {
            // Delegates entirely to Message.SendJson.
            return base.SendJson();
        }
    }

    #region 回复图文消息
    /// <summary>
    /// 图文消息项
    /// </summary>
    public class MsgItem
    {

        /// <summary>
        /// 图文消息标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        /// <summary>
        /// A plain holder; nothing shown here reads or encodes these values.
        /// </summary>
        private string _title;

        /// <summary>
        /// 图文消息描述
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        private string _description;

        /// <summary>
        /// 图片链接，支持JPG、PNG格式，较好的效果为大图640*320，小图80*80
        /// </summary>
        public string PicUrl
        {
            get { return _picUrl; }
            set { _picUrl = value; }
        }
        private string _picUrl;

        /// <summary>
        /// 点击图文消息跳转链接
        /// </summary>
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }
        private string _url;
    }
    #endregion 
    #endregion


    #region 消息类型
    /// <summary>
    /// 消息类型
    /// </summary>
    public class MessageType
    {
        /// <summary>
        /// All members are static, so no instance is needed to use the names.
        /// </summary>
        public MessageType()
        {
        }

        /// <summary>
        /// 文本消息类型
        /// </summary>
        public static readonly string Text = "text";

        /// <summary>
        /// 图片消息类型
        /// </summary>
        public static readonly string Image = "image";

        /// <summary>
        /// 位置消息类型
        /// </summary>
        public static readonly string Location = "location";

        /// <summary>
        /// 链接消息类型
        /// </summary>
        public static readonly string Link = "link";

        /// <summary>
        /// 事件请求
        /// </summary>
        public static readonly string Event = "event";

        /// <summary>
        /// 音乐

        /// </summary>
        public static readonly string Music = "music";

        /// <summary>
        /// 图文

        /// </summary>
        public static readonly string News = "news";

        /// <summary>
        /// 语音

        /// </summary>
        public static readonly string Voice = "voice";

        /// <summary>
        /// 视频

        /// </summary>
        public static readonly string Video = "video";
    }
    #endregion
}
