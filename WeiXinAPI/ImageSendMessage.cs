/*
 * Represents an outgoing image message that can be filled from an XML string and written back out
 * as XML. Parse reads the root's MsgType, FromUserName, ToUserName, CreateTime, PicUrl, MediaId
 * and MsgId children into the inherited members, and ToString writes those same members into a
 * fixed XML template. Text placed inside CDATA sections goes through CData first, so an embedded
 * end marker cannot close a section early.
 */
using System;
using System.Xml;

namespace WeiXinAPI
{
    public class ImageSendMessage : Message
    {
        public ImageSendMessage()
        {
            // These are preset defaults; a successful Parse overwrites MsgType with whatever the
            // XML carries, while Direction stays Send.
            this.MsgType = MessageType.Image;
            this.Direction = MessageDirection.Send;
        }

        public override bool Parse(string xmlMessageString)
        {
            if (string.IsNullOrEmpty(xmlMessageString))
            {
                return false;
            }
            // Any exception, such as malformed XML, is caught and returned as false. Members
            // assigned before the failing step keep their new values, so a false result can leave
            // the object partly filled.
            try
            {
                var xmlMessage = new XmlDocument();
                // With no resolver, LoadXml does not fetch external resources that the document
                // refers to.
                xmlMessage.XmlResolver = null;
                xmlMessage.LoadXml(xmlMessageString);
                var root = xmlMessage.DocumentElement;
                if (root != null)
                {
                    //解析MsgType
                    var msgType = root.SelectSingleNode("MsgType");
                    if (msgType == null) return false;
                    this.MsgType = msgType.InnerText;

                    //FromUserName
                    var fromUserName = root.SelectSingleNode("FromUserName");
                    if (fromUserName == null) return false;
                    this.FromUserName = fromUserName.InnerText;

                    //ToUserName
                    var toUserName = root.SelectSingleNode("ToUserName");
                    if (toUserName == null) return false;
                    this.ToUserName = toUserName.InnerText;

                    //CreateTime
                    var createTime = root.SelectSingleNode("CreateTime");
                    // A missing node fails here. Text such as "abc", or a value outside the Int64
                    // range, makes the Convert.ToInt64 below throw, and the catch turns that into
                    // false.
                    if (createTime == null) return false;

                    // 解析CreateTime
                    this.CreateTime = Convert.ToInt64(createTime.InnerText);

                    // 解析PicUrl
                    var picUrl = root.SelectSingleNode("PicUrl");
                    if (picUrl == null) return false;
                    this.PicUrl = picUrl.InnerText;

                    // 解析MediaId
                    var mediaId = root.SelectSingleNode("MediaId");
                    if (mediaId == null) return false;
                    this.MediaId = mediaId.InnerText;

                    // 解析MsgId
                    var msgId = root.SelectSingleNode("MsgId");
                    if (msgId == null) return false;
                    this.MsgId = msgId.InnerText;
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch
            {
                return false;
            }
        }

        public override string ToString()
        {
            // 图片消息模板参考：http://mp.weixin.qq.com/wiki/index.php?title=%E5%8F%91%E9%80%81%E8%A2%AB%E5%8A%A8%E5%93%8D%E5%BA%94%E6%B6%88%E6%81%AF
            string xmlFormat = @"<xml>" + Environment.NewLine +
                                   "<ToUserName><![CDATA[{0}]]></ToUserName>" + Environment.NewLine +
                                   "<FromUserName><![CDATA[{1}]]></FromUserName>" + Environment.NewLine +
                                   "<CreateTime>{2}</CreateTime>" + Environment.NewLine +
                                   "<MsgType><![CDATA[{3}]]></MsgType>" + Environment.NewLine +
                                   "<PicUrl><![CDATA[{4}]]></PicUrl>" + Environment.NewLine +
                                   "<MediaId>{5}</MediaId>" + Environment.NewLine +
                                   "<MsgId>{6}</MsgId>" + Environment.NewLine +
                                   "</xml>";
            // string.Format writes a null argument as empty text. MediaId and MsgId are inserted
            // as they are, without CDATA, and CreateTime is written as its number.
            return string.Format(xmlFormat, CData(ToUserName), CData(FromUserName), CreateTime, CData(MsgType), CData(PicUrl), MediaId, MsgId);
        }

        //拆分CDATA结束标记，使文本完整保留在CDATA段内
        private static string CData(string value)
        {
            // Example: "a]]>b" becomes "a]]]]><![CDATA[>b". Inside the template's CDATA wrapper
            // this forms the sections "a]]" and ">b", which an XML reader joins back into "a]]>b".
            // Null stays null.
            return value == null ? null : value.Replace("]]>", "]]]]><![CDATA[>");
        }
    }
}
