/*
 * Outgoing location message. Parse copies the root's MsgType, FromUserName, ToUserName,
 * CreateTime, Location_X, Location_Y, Scale, Label and MsgId into the inherited members, and
 * ToString emits them again through a fixed XML template. Every element is required: the first
 * missing one stops parsing with false. The coordinates, Scale and Label are kept and written as
 * plain strings, so no numeric check or formatting is applied to them.
 */
using System;
using System.Xml;

namespace WeiXinAPI
{
    public class LocationSendMessage : Message
    {
        public LocationSendMessage()
        {
            // Defaults only; Parse replaces MsgType with the value from the XML.
            this.MsgType = MessageType.Location;
            this.Direction = MessageDirection.Send;
        }

        public override bool Parse(string xmlMessageString)
        {
            if (string.IsNullOrEmpty(xmlMessageString))
            {
                return false;
            }
            // Parse errors, including malformed XML and a non-numeric CreateTime, are swallowed
            // and reported as false. Fields set before the error remain changed on the instance.
            try
            {
                var xmlMessage = new XmlDocument();
                // A null resolver keeps LoadXml from retrieving external entities or DTDs named in
                // the input.
                xmlMessage.XmlResolver = null;
                xmlMessage.LoadXml(xmlMessageString);
                var root = xmlMessage.DocumentElement;
                // SelectSingleNode with a bare name matches direct children of the root only, so
                // nested elements with these names are not found.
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
                    // Convert.ToInt64 below throws on empty, non-numeric or out-of-range text,
                    // which ends in the catch.
                    if (createTime == null) return false;

                    // 解析CreateTime
                    this.CreateTime = Convert.ToInt64(createTime.InnerText);

                    // 解析Location_X
                    var location_x = root.SelectSingleNode("Location_X");
                    if (location_x == null) return false;
                    // Location_X and Location_Y are stored exactly as the text appears, so
                    // "23.134521" stays a string and is not parsed into a number.
                    this.Location_X = location_x.InnerText;

                    // 解析Location_Y
                    var location_y = root.SelectSingleNode("Location_Y");
                    if (location_y == null) return false;
                    this.Location_Y = location_y.InnerText;

                    // 解析Scale
                    var scale = root.SelectSingleNode("Scale");
                    if (scale == null) return false;
                    this.Scale = scale.InnerText;

                    // 解析Label
                    var label = root.SelectSingleNode("Label");
                    if (label == null) return false;
                    this.Label = label.InnerText;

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
            // 位置消息模板参考：http://mp.weixin.qq.com/wiki/index.php?title=%E5%8F%91%E9%80%81%E8%A2%AB%E5%8A%A8%E5%93%8D%E5%BA%94%E6%B6%88%E6%81%AF
            string xmlFormat = @"<xml>" + Environment.NewLine +
                                   "<ToUserName><![CDATA[{0}]]></ToUserName>" + Environment.NewLine +
                                   "<FromUserName><![CDATA[{1}]]></FromUserName>" + Environment.NewLine +
                                   "<CreateTime>{2}</CreateTime>" + Environment.NewLine +
                                   "<MsgType><![CDATA[{3}]]></MsgType>" + Environment.NewLine +
                                   "<Location_X><![CDATA[{4}]]></Location_X>" + Environment.NewLine +
                                   "<Location_Y><![CDATA[{5}]]></Location_Y>" + Environment.NewLine +
                                   "<Scale><![CDATA[{6}]]></Scale>" + Environment.NewLine +
                                   "<Label><![CDATA[{7}]]></Label>" + Environment.NewLine +
                                   "<MsgId>{8}</MsgId>" + Environment.NewLine +
                                   "</xml>";
            // The four location values are wrapped through CData because they sit inside CDATA
            // sections in the template, while CreateTime and MsgId are written without it. A null
            // member becomes an empty element.
            return string.Format(xmlFormat, CData(ToUserName), CData(FromUserName), CreateTime, CData(MsgType), CData(Location_X), CData(Location_Y), CData(Scale), CData(Label), MsgId);
        }

        //拆分CDATA结束标记，使文本完整保留在CDATA段内
        private static string CData(string value)
        {
            // Example: a Label of "x]]>y" is emitted as "<![CDATA[x]]]]><![CDATA[>y]]>", which
            // reads back as "x]]>y".
            return value == null ? null : value.Replace("]]>", "]]]]><![CDATA[>");
        }
    }
}
