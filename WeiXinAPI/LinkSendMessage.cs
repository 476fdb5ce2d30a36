/*
 * Maps an incoming link message onto the shared Message fields and renders it back as XML. Parse
 * needs eight elements: the four common ones, then Title, Description, Url and MsgId. It looks
 * each one up by name under the root and assigns it straight away, so a failure partway leaves a
 * mix of new and old values. ToString writes every element Parse requires, with the text fields
 * passed through CData, so its output can be parsed again.
 */
using System;
using System.Xml;

namespace WeiXinAPI
{
    /// <summary>
    /// Link message model. Title, Description and Url are all required by Parse.
    /// </summary>
    public class LinkSendMessage : Message
    {
        /// <summary>
        /// Marks a new instance as an outgoing link message. A successful Parse overwrites MsgType
        /// with the type found in the XML.
        /// </summary>
        public LinkSendMessage()
        {
            this.MsgType = MessageType.Link;
            this.Direction = MessageDirection.Send;
        }

        /// <summary>
        /// Returns false on empty input, malformed XML, a non-numeric CreateTime, or a missing
        /// element. Earlier fields stay assigned on failure.
        /// </summary>
        public override bool Parse(string xmlMessageString)
        {
            // A null or empty string returns here before any field is touched, unlike the later
            // failures.
            if (string.IsNullOrEmpty(xmlMessageString))
            {
                return false;
            }
            // Everything from loading to the last assignment sits in this try. Any exception
            // therefore becomes a plain false, and the caller gets no detail about which step
            // failed.
            try
            {
                var xmlMessage = new XmlDocument();
                // No resolver, so external entities and DTDs are not loaded.
                xmlMessage.XmlResolver = null;
                xmlMessage.LoadXml(xmlMessageString);
                var root = xmlMessage.DocumentElement;
                if (root != null)
                {
                    //解析MsgType
                    var msgType = root.SelectSingleNode("MsgType");
                    // Each missing element ends the parse at once, with no attempt to read the
                    // remaining ones.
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
                    // The CreateTime text must parse as a whole number: " 42 " gives 42, while ""
                    // or "4.2" throws and is caught below.
                    if (createTime == null) return false;

                    // 解析CreateTime
                    this.CreateTime = Convert.ToInt64(createTime.InnerText);

                    // 解析Title
                    var title = root.SelectSingleNode("Title");
                    // An element that is present but empty, such as <Title/>, still passes this
                    // check and yields an empty string.
                    if (title == null) return false;
                    this.Title = title.InnerText;

                    // 解析Description
                    var description = root.SelectSingleNode("Description");
                    if (description == null) return false;
                    this.Description = description.InnerText;

                    // 解析Url
                    var url = root.SelectSingleNode("Url");
                    // Url is stored as plain text and is not checked to be a well-formed address.
                    if (url == null) return false;
                    this.Url = url.InnerText;

                    // 解析MsgId
                    var msgId = root.SelectSingleNode("MsgId");
                    // MsgId stays a string, so any content, numeric or not, is accepted.
                    if (msgId == null) return false;
                    this.MsgId = msgId.InnerText;
                    // Reaching here means all eight elements were found. Any extra elements in the
                    // message are ignored.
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

        /// <summary>
        /// The element order differs from the order Parse reads them in. This is harmless because
        /// Parse finds each element by name.
        /// </summary>
        public override string ToString()
        {
            // 链接消息模板参考：http://mp.weixin.qq.com/wiki/index.php?title=%E5%8F%91%E9%80%81%E8%A2%AB%E5%8A%A8%E5%93%8D%E5%BA%94%E6%B6%88%E6%81%AF
            string xmlFormat = @"<xml>" + Environment.NewLine +
                                   "<ToUserName><![CDATA[{0}]]></ToUserName>" + Environment.NewLine +
                                   "<FromUserName><![CDATA[{1}]]></FromUserName>" + Environment.NewLine +
                                   "<CreateTime>{2}</CreateTime>" + Environment.NewLine +
                                   "<MsgType><![CDATA[{3}]]></MsgType>" + Environment.NewLine +
                                   "<Title><![CDATA[{4}]]></Title>" + Environment.NewLine +
                                   "<Description><![CDATA[{5}]]></Description>" + Environment.NewLine +
                                   "<Url><![CDATA[{6}]]></Url>" + Environment.NewLine +
                                   "<MsgId>{7}</MsgId>" + Environment.NewLine +
                                   "</xml>";
            // Title, Description and Url go through CData. MsgId is written bare.
            return string.Format(xmlFormat, CData(ToUserName), CData(FromUserName), CreateTime, CData(MsgType), CData(Title), CData(Description), CData(Url), MsgId);
        }

        //拆分CDATA结束标记，使文本完整保留在CDATA段内
        private static string CData(string value)
        {
            // Example: "a]]>b" becomes "a]]]]><![CDATA[>b", two sections that read back as
            // "a]]>b".
            return value == null ? null : value.Replace("]]>", "]]]]><![CDATA[>");
        }
    }
}
