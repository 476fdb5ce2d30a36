/*
 * Outgoing text message. Parse fills MsgType, FromUserName, ToUserName, CreateTime, Content and
 * MsgId from the root's child elements, failing on the first one that is missing. ToString writes
 * the same members into an XML template, wrapping Content and the other string members in CDATA.
 */
using System;
using System.Xml;

namespace WeiXinAPI
{
    public class TextSendMessage : Message
    {
        public TextSendMessage()
        {
            // Only initial values; Parse may overwrite MsgType from the incoming XML.
            this.MsgType = MessageType.Text;
            this.Direction = MessageDirection.Send;
        }

        public override bool Parse(string xmlMessageString)
        {
            if (string.IsNullOrEmpty(xmlMessageString))
            {
                return false;
            }
            // Any exception is caught and returned as false, so callers see only true or false.
            // Members already assigned before the failure keep their values.
            try
            {
                var xmlMessage = new XmlDocument();
                // Clearing the resolver stops LoadXml from loading external DTDs or entities named
                // in the text.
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
                    // Convert.ToInt64 on the next statement throws for text such as "12:00" or an
                    // empty element, ending in false through the catch.
                    if (createTime == null) return false;

                    // 解析CreateTime
                    this.CreateTime = Convert.ToInt64(createTime.InnerText);


                    // 解析Content
                    var content = root.SelectSingleNode("Content");
                    // Content keeps InnerText, so markup nested inside Content is reduced to its
                    // text.
                    if (content == null) return false;
                    this.Content = content.InnerText;

                    // 解析MsgId
                    var MsgID = root.SelectSingleNode("MsgId");
                    if (MsgID == null) return false;
                    this.MsgId = MsgID.InnerText;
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
            // 文本消息模板参考：http://mp.weixin.qq.com/wiki/index.php?title=%E5%8F%91%E9%80%81%E8%A2%AB%E5%8A%A8%E5%93%8D%E5%BA%94%E6%B6%88%E6%81%AF

            string xmlFormat = @"<xml>" + Environment.NewLine +
                                   "<ToUserName><![CDATA[{0}]]></ToUserName>" + Environment.NewLine +
                                   "<FromUserName><![CDATA[{1}]]></FromUserName>" + Environment.NewLine +
                                   "<CreateTime>{2}</CreateTime>" + Environment.NewLine +
                                   "<MsgType><![CDATA[{3}]]></MsgType>" + Environment.NewLine +
                                   "<Content><![CDATA[{4}]]></Content>" + Environment.NewLine +
                                   "<MsgId>{5}</MsgId>" + Environment.NewLine +
                                   "</xml>";
            // Content goes through CData because user text may contain "]]>". CreateTime and MsgId
            // are written unwrapped, and null members print as empty.
            return string.Format(xmlFormat, CData(ToUserName), CData(FromUserName), CreateTime, CData(MsgType), CData(Content), MsgId);
        }

        //拆分CDATA结束标记，使文本完整保留在CDATA段内
        private static string CData(string value)
        {
            // Example: "]]>" becomes "]]]]><![CDATA[>", giving the sections "]]" and ">", which
            // read back as the original "]]>".
            return value == null ? null : value.Replace("]]>", "]]]]><![CDATA[>");
        }
    }
}
