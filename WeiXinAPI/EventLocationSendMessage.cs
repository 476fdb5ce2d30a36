/*
 * Represents a location-report event pushed to the account as XML. Parse fills the shared
 * base-class header fields plus the event name, latitude, longitude and precision. ToString writes
 * those same fields back into the platform's XML layout. The constructor presets the type to Event
 * and the direction to Send, but a successful Parse replaces the type with whatever the MsgType
 * element contains. ToString only formats the current field values, so it reflects whatever Parse
 * or the caller last assigned.
 */
using System;
using System.Xml;
using System.Web;

namespace WeiXinAPI
{
    public class EventLocationSendMessage : Message
    {
        public EventLocationSendMessage()
        {
            this.MsgType = MessageType.Event;
            this.Direction = MessageDirection.Send;
        }
        /// <summary>
        /// 重写方法，将微信POST数据（xml格式）解析装载到Message对象上
        /// </summary>
        /// <param name="xmlMessageString"></param>
        /// <returns></returns>
        public override bool Parse(string xmlMessageString)
        {
            if (string.IsNullOrEmpty(xmlMessageString))
            {
                return false;
            }

            try
            {
                XmlDocument xDoc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities referenced by
                // the payload. Malformed XML throws, and the catch below turns that into false.
                xDoc.XmlResolver = null;
                xDoc.LoadXml(xmlMessageString);
                XmlNode rootNode = xDoc.DocumentElement;
                if (rootNode != null)
                {
                    // Each required element is read in turn, and the method returns false at the
                    // first missing one. Fields assigned before that point keep their new values,
                    // so a failed call can leave the object partly filled.
                    XmlNode nodelMsgType = rootNode.SelectSingleNode("MsgType");
                    if (nodelMsgType == null)
                        return false;
                    MsgType = nodelMsgType.InnerText;

                    XmlNode nodelFromUserName = rootNode.SelectSingleNode("FromUserName");
                    if (nodelFromUserName == null)
                        return false;
                    FromUserName = nodelFromUserName.InnerText;

                    XmlNode nodelToUserName = rootNode.SelectSingleNode("ToUserName");
                    if (nodelToUserName == null)
                        return false;
                    ToUserName = nodelToUserName.InnerText;

                    XmlNode nodeCreateTime = rootNode.SelectSingleNode("CreateTime");
                    if (nodeCreateTime == null)
                        return false;
                    // Convert.ToInt64 throws on an empty or non-numeric CreateTime such as "abc",
                    // which the catch turns into a false result rather than an exception.
                    this.CreateTime = Convert.ToInt64(nodeCreateTime.InnerText);

                    XmlNode nodeEvent = rootNode.SelectSingleNode("Event");
                    if (nodeEvent == null)
                        return false;
                    this.Event = nodeEvent.InnerText;

                    XmlNode nodeLatitude = rootNode.SelectSingleNode("Latitude");
                    if (nodeLatitude == null)
                        return false;
                    this.Latitude = nodeLatitude.InnerText;

                    XmlNode nodeLongitude = rootNode.SelectSingleNode("Longitude");
                    if (nodeLongitude == null)
                        return false;
                    this.Longitude = nodeLongitude.InnerText;

                    XmlNode nodePrecision = rootNode.SelectSingleNode("Precision");
                    if (nodePrecision == null)
                        return false;
                    this.Precision = nodePrecision.InnerText;

                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }





        /// <summary>
        /// 重写--将公众平台回复用户消息的对象组装成符合公众平台服务器要求的xml格式
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Placeholders {0} to {7} map by position to the argument list at the end, so a new
            // element needs both a template line and an argument at the matching index. The three
            // coordinate values are written without CDATA, while the text fields are wrapped in
            // it.
            return string.Format((@"<xml>"
            + Environment.NewLine + @"<ToUserName><![CDATA[{0}]]></ToUserName>"
            + Environment.NewLine + @"<FromUserName><![CDATA[{1}]]></FromUserName>"
            + Environment.NewLine + @"<CreateTime>{2}</CreateTime>"
            + Environment.NewLine + @"<MsgType><![CDATA[{3}]]></MsgType>"
            + Environment.NewLine + @"<Event><![CDATA[{4}]]></Event>"
            + Environment.NewLine + @"<Latitude>{5}</Latitude>"
            + Environment.NewLine + @"<Longitude>{6}</Longitude>"
            + Environment.NewLine + @"<Precision>{7}</Precision>"
            + Environment.NewLine + @"</xml>"), ToUserName, FromUserName, CreateTime, MsgType, Event, Latitude, Longitude, Precision);
        }
    }
}
