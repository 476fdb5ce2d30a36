/*
 * Holds every field that a received, replied or sent message can carry, in one flat class that
 * derived classes fill and read. Parse fills the common fields from a received XML document.
 * GetJson gives the body of an API call and is empty unless a derived class overrides it. SendJson
 * posts that body to PostUrl and returns the answer as text. Outgoing addresses pass through
 * HttpWebResponseUtility.MapUrl, so the OutsideUrl setting redirects them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace WeiXinAPI
{
    /// <summary>
    /// Base of every message: the fields of received messages and passive replies, and the
    /// settings of the JSON calls (AccessToken, PostUrl, Operation) that the derived classes post.
    /// </summary>
    public class Message
    {
        public MessageDirection Direction { get; set; }

        //消息公共字段
        public string MsgType { get; set; }
        public string FromUserName { get; set; }
        public string ToUserName { get; set; }
        /// <summary>
        /// Filled from the CreateTime element by Parse. When the element is absent it keeps its
        /// previous value, which is 0 on a new object.
        /// </summary>
        public long CreateTime { get; set; }
        public string MsgId { get; set; }

        //消息内容：文本、图片、语音、视频、位置、链接、音乐
        public string Content { get; set; }
        public string PicUrl { get; set; }
        public string MediaId { get; set; }
        public string ThumbMediaId { get; set; }
        public string Format { get; set; }
        public string Location_X { get; set; }
        public string Location_Y { get; set; }
        public string Scale { get; set; }
        public string Label { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
        public string MusicUrl { get; set; }
        public string HQMusicUrl { get; set; }

        //事件
        public string Event { get; set; }
        public string EventKey { get; set; }
        public string Ticket { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string Precision { get; set; }

        //图文回复：条数由 Items 得出
        public List<MsgItem> Items { get; set; }
        public int ArticleCount
        {
            get { return this.Items == null ? 0 : this.Items.Count; }
        }

        //接口调用
        public string AccessToken { get; set; }
        /// <summary>
        /// The address SendJson posts to. It passes through MapUrl first, so when OutsideUrl is
        /// set, a WeChat host here is swapped for that address.
        /// </summary>
        public string PostUrl { get; set; }
        public string Operation { get; set; }
        public string GroupID { get; set; }
        public string GroupName { get; set; }
        public string OpenId { get; set; }
        public string scene_id { get; set; }

        //上传图文素材，第1至5篇
        public string thumbMediaId1, thumbMediaId2, thumbMediaId3, thumbMediaId4, thumbMediaId5;
        public string author1, author2, author3, author4, author5;
        public string title1, title2, title3, title4, title5;
        public string url1, url2, url3, url4, url5;
        public string description1, description2, description3, description4, description5;
        public string digest1, digest2, digest3, digest4, digest5;
        public string show_cover_pic1, show_cover_pic2, show_cover_pic3, show_cover_pic4, show_cover_pic5;

        /// <summary>
        /// Reads the common elements MsgType, FromUserName, ToUserName, CreateTime and Event where
        /// present. Returns false on empty input, malformed XML or a missing MsgType.
        /// </summary>
        public virtual bool Parse(string xmlMessageString)
        {
            if (string.IsNullOrEmpty(xmlMessageString))
            {
                return false;
            }
            try
            {
                var xmlMessage = new XmlDocument();
                // With no resolver, LoadXml fetches no external DTD or entity that the received
                // text names.
                xmlMessage.XmlResolver = null;
                xmlMessage.LoadXml(xmlMessageString);
                var root = xmlMessage.DocumentElement;
                if (root == null) return false;

                var msgType = root.SelectSingleNode("MsgType");
                // MsgType is the only required element, and without it the call fails before any
                // other field is read. The other elements are copied only when present, so on a
                // reused object a missing element leaves its earlier value in place.
                if (msgType == null) return false;
                this.MsgType = msgType.InnerText;

                var fromUserName = root.SelectSingleNode("FromUserName");
                if (fromUserName != null) this.FromUserName = fromUserName.InnerText;

                var toUserName = root.SelectSingleNode("ToUserName");
                if (toUserName != null) this.ToUserName = toUserName.InnerText;

                var createTime = root.SelectSingleNode("CreateTime");
                // A non-numeric CreateTime throws here and the catch returns false. By then
                // MsgType, FromUserName and ToUserName have already been set.
                if (createTime != null) this.CreateTime = Convert.ToInt64(createTime.InnerText);

                var Event = root.SelectSingleNode("Event");
                if (Event != null) this.Event = Event.InnerText;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 接口调用的Json内容
        /// </summary>
        public virtual string GetJson()
        {
            return string.Empty;
        }

        /// <summary>
        /// Posts GetJson() as UTF-8 JSON to PostUrl and returns the answer.
        /// </summary>
        public virtual string SendJson()
        {
            // ContentLength below must be the byte count, not the character count: one Chinese
            // character takes three bytes in UTF-8.
            byte[] data = Encoding.UTF8.GetBytes(GetJson());
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(HttpWebResponseUtility.MapUrl(PostUrl));
            request.Method = "POST";
            request.ContentType = "application/json; charset=utf-8";
            request.ContentLength = data.Length;
            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(data, 0, data.Length);
            }
            // GetResponse throws a WebException when the server answers with an error status, so
            // such answers reach the caller as exceptions rather than as text.
            using (WebResponse response = request.GetResponse())
            using (StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return sr.ReadToEnd();
            }
        }
    }
}
