/*
 * Turns an event push XML document into the shared Message fields and writes those fields back out
 * as XML. Parse reads the root's children by name in a fixed order: MsgType, FromUserName,
 * ToUserName, CreateTime, Event, then the optional EventKey. It assigns each value as soon as it
 * is found and stops with false at the first gap. ToString renders the same fields and sends every
 * text value through CData, so its output can be handed back to Parse.
 */
using System;
using System.Xml;

namespace WeiXinAPI
{
    /// <summary>
    /// Event message model. Unlike the other models, it has no MsgId, and EventKey is read where present.
    /// </summary>
    public class EventSendMessage : Message
    {
        /// <summary>
        /// Presets MsgType and Direction so a new instance is already an outgoing event. Parse
        /// later replaces MsgType with whatever text the XML holds, without checking it.
        /// </summary>
        public EventSendMessage()
        {
            this.MsgType = MessageType.Event;
            this.Direction = MessageDirection.Send;
        }

        /// <summary>
        /// Returns false on empty input, malformed XML, a non-numeric CreateTime, or a missing
        /// Event. Earlier fields stay assigned.
        /// </summary>
        public override bool Parse(string xmlMessageString)
        {
            if (string.IsNullOrEmpty(xmlMessageString))
            {
                return false;
            }
            try
            {
                var xmlMessage = new XmlDocument();
                // No resolver, so external entities and DTDs are not loaded.
                xmlMessage.XmlResolver = null;
                // LoadXml throws on malformed text, and the catch below turns that into false.
                xmlMessage.LoadXml(xmlMessageString);
                var root = xmlMessage.DocumentElement;
                if (root != null)
                {
                    //解析MsgType
                    var msgType = root.SelectSingleNode("MsgType");
                    // A bare name in SelectSingleNode matches only the first direct child of the
                    // root, so an element nested deeper counts as missing.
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
                    // Convert.ToInt64 below accepts surrounding spaces, so " 42 " gives 42. It
                    // throws for "", "4.2" or a value beyond the long range, and that also ends in
                    // false.
                    if (createTime == null) return false;

                    // 解析CreateTime
                    this.CreateTime = Convert.ToInt64(createTime.InnerText);

                    // 解析Event
                    var Event = root.SelectSingleNode("Event");
                    if (Event == null) return false;
                    this.Event = Event.InnerText;

                    // 解析EventKey
                    var EventKey = root.SelectSingleNode("EventKey");
                    // When EventKey is absent, this assignment is skipped and the property keeps
                    // whatever it held before, so reusing one instance can carry an old key over.
                    if (EventKey != null) this.EventKey = EventKey.InnerText;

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
            // 事件消息模板参考：http://mp.weixin.qq.com/wiki/index.php?title=%E5%8F%91%E9%80%81%E8%A2%AB%E5%8A%A8%E5%93%8D%E5%BA%94%E6%B6%88%E6%81%AF
            string xmlFormat = @"<xml>" + Environment.NewLine +
                                   "<ToUserName><![CDATA[{0}]]></ToUserName>" + Environment.NewLine +
                                   "<FromUserName><![CDATA[{1}]]></FromUserName>" + Environment.NewLine +
                                   "<CreateTime>{2}</CreateTime>" + Environment.NewLine +
                                   "<MsgType><![CDATA[{3}]]></MsgType>" + Environment.NewLine +
                                   "<Event><![CDATA[{4}]]></Event>" + Environment.NewLine +
                                   "<EventKey><![CDATA[{5}]]></EventKey>" + Environment.NewLine +
                                   "</xml>";
            // string.Format writes a null argument as empty text. A null EventKey therefore
            // becomes an empty CDATA section, which a later Parse reads back as "".
            return string.Format(xmlFormat, CData(ToUserName), CData(FromUserName), CreateTime, CData(MsgType), CData(Event), CData(EventKey));
        }

        //拆分CDATA结束标记，使文本完整保留在CDATA段内
        private static string CData(string value)
        {
            // Example: "a]]>b" becomes "a]]]]><![CDATA[>b", which reads back as "a]]>b".
            return value == null ? null : value.Replace("]]>", "]]]]><![CDATA[>");
        }
    }
}
