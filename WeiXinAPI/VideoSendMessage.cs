/*
 * Holds an incoming video message. Parse pulls the common header fields plus MediaId, ThumbMediaId
 * and MsgId out of the posted XML, and ToString lays the same fields back out in the platform's
 * XML format. The constructor presets the type to Video and the direction to Send.
 * WeiXinCommon.GetRequestMessage builds this class when a first parse reports the Video type, then
 * calls Parse again on the same text. Parse returns false rather than throwing for empty input,
 * bad XML, a missing element or a non-numeric CreateTime.
 */
using System;
using System.Xml;
using System.Web;

namespace WeiXinAPI
{
    public class VideoSendMessage : Message
    {
        public VideoSendMessage()
        {
            this.MsgType = MessageType.Video;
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
                // With the resolver cleared, the loader does not follow external references in the
                // posted document.
                xDoc.XmlResolver = null;
                xDoc.LoadXml(xmlMessageString);
                XmlNode rootNode = xDoc.DocumentElement;
                if (rootNode != null)
                {
                    // A missing element stops parsing with false at that point, and fields set
                    // earlier stay set.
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
                    this.CreateTime = Convert.ToInt64(nodeCreateTime.InnerText);

                    XmlNode nodeMediaId = rootNode.SelectSingleNode("MediaId");
                    if (nodeMediaId == null)
                        return false;
                    this.MediaId = nodeMediaId.InnerText;


                    XmlNode nodeThumbMediaId = rootNode.SelectSingleNode("ThumbMediaId");
                    if (nodeThumbMediaId == null)
                        return false;
                    ThumbMediaId = nodeThumbMediaId.InnerText;

                    XmlNode nodeMsgId = rootNode.SelectSingleNode("MsgId");
                    if (nodeMsgId == null)
                        return false;
                    // Unlike CreateTime, MsgId is kept as text, so any content is accepted here.
                    MsgId = nodeMsgId.InnerText;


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
            // Arguments fill {0} through {6} by position. Only ToUserName, FromUserName, MsgType
            // and MediaId are wrapped in CDATA; ThumbMediaId and MsgId go in as plain text.
            return string.Format((@"<xml>"
            + Environment.NewLine + @"<ToUserName><![CDATA[{0}]]></ToUserName>"
            + Environment.NewLine + @"<FromUserName><![CDATA[{1}]]></FromUserName>"
            + Environment.NewLine + @"<CreateTime>{2}</CreateTime>"
            + Environment.NewLine + @"<MsgType><![CDATA[{3}]]></MsgType>"
            + Environment.NewLine + @"<MediaId><![CDATA[{4}]]></MediaId>"
            + Environment.NewLine + @"<ThumbMediaId>{5}</ThumbMediaId>"
            + Environment.NewLine + @"<MsgId>{6}</MsgId>"
            + Environment.NewLine + @"</xml>"), ToUserName, FromUserName, CreateTime, MsgType, MediaId, ThumbMediaId, MsgId);
        }
    }
}
