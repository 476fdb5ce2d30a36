/*
 * Builds the passive reply XML string for a received message. send picks a template from the
 * message type, fills it only from the argument m and the current clock, and passes every text
 * value through CData. It reads nothing from the ReplyMessage instance itself. News replies add an
 * item list that getItemStr builds from m.Items, with ArticleCount taken from m.
 */
using System;
using System.Collections.Generic;

namespace WeiXinAPI
{
    /// <summary>
    /// Builds passive reply XML from a message. To and From are swapped so the reply goes back to
    /// the sender.
    /// </summary>
    public class ReplyMessage : Message
    {
        //发送消息  信息类型 (text,image,voice,video,music,news)
        public virtual string send(Message m)
        {
            string sendStr = "";
            // Type matching ignores case. A type not listed gives an empty string, and a null
            // MsgType throws.
            switch (m.MsgType.ToLower())
            {
                // Only Content is carried over for text. The MsgType element is written as a fixed
                // lowercase literal, so a message typed "TEXT" still produces "text".
                case "text"://文本消息
                    // CreateTime comes from Get_longtime, the moment the reply is built, not from
                    // m.CreateTime.
                    sendStr = "" +
                        "<xml>" +
                        "<ToUserName><![CDATA[" + CData(m.FromUserName) + "]]></ToUserName>" +
                        "<FromUserName><![CDATA[" + CData(m.ToUserName) + "]]></FromUserName>" +
                        "<CreateTime>" + Get_longtime() + "</CreateTime>" +
                        "<MsgType><![CDATA[text]]></MsgType>" +
                        "<Content><![CDATA[" + CData(m.Content) + "]]></Content>" +
                        "</xml>";
                    break;
                // Image and voice differ only in the wrapper element around MediaId. CData(null)
                // returns null, and concatenating null adds nothing, so a missing MediaId becomes
                // an empty CDATA section.
                case "image"://图片消息
                    sendStr = "" +
                    "<xml>" +
                    "<ToUserName><![CDATA[" + CData(m.FromUserName) + "]]></ToUserName>" +
                    "<FromUserName><![CDATA[" + CData(m.ToUserName) + "]]></FromUserName>" +
                    "<CreateTime>" + Get_longtime() + "</CreateTime>" +
                    "<MsgType><![CDATA[image]]></MsgType>" +
                    "<Image><MediaId><![CDATA[" + CData(m.MediaId) + "]]></MediaId></Image></xml>";
                    break;
                case "voice"://语音消息
                    sendStr = "" +
                     "<xml>" +
                     "<ToUserName><![CDATA[" + CData(m.FromUserName) + "]]></ToUserName>" +
                     "<FromUserName><![CDATA[" + CData(m.ToUserName) + "]]></FromUserName>" +
                     "<CreateTime>" + Get_longtime() + "</CreateTime>" +
                     "<MsgType><![CDATA[voice]]></MsgType>" +
                     "<Voice><MediaId><![CDATA[" + CData(m.MediaId) + "]]></MediaId></Voice></xml>";
                    break;
                // Video adds Title and Description inside the Video element, after MediaId.
                case "video"://视频消息
                    sendStr = "" +
                    "<xml>" +
                    "<ToUserName><![CDATA[" + CData(m.FromUserName) + "]]></ToUserName>" +
                    "<FromUserName><![CDATA[" + CData(m.ToUserName) + "]]></FromUserName>" +
                    "<CreateTime>" + Get_longtime() + "</CreateTime>" +
                    "<MsgType><![CDATA[video]]></MsgType>" +
                    "<Video><MediaId><![CDATA[" + CData(m.MediaId) + "]]></MediaId>" +
                    "<Title><![CDATA[" + CData(m.Title) + "]]></Title>" +
                    "<Description><![CDATA[" + CData(m.Description) + "]]></Description></Video></xml>";
                    break;
                // The music reply carries no media id here. It sends Title, Description and both
                // track URLs, and any of them that is null comes out empty.
                case "music"://音乐消息
                    sendStr = "" +
                    "<xml>" +
                    "<ToUserName><![CDATA[" + CData(m.FromUserName) + "]]></ToUserName>" +
                    "<FromUserName><![CDATA[" + CData(m.ToUserName) + "]]></FromUserName>" +
                    "<CreateTime>" + Get_longtime() + "</CreateTime>" +
                    "<MsgType><![CDATA[music]]></MsgType>" +
                    "<Music>" +
                    "<Title><![CDATA[" + CData(m.Title) + "]]></Title>" +
                    "<Description><![CDATA[" + CData(m.Description) + "]]></Description>" +
                    "<MusicUrl><![CDATA[" + CData(m.MusicUrl) + "]]></MusicUrl>" +
                    "<HQMusicUrl><![CDATA[" + CData(m.HQMusicUrl) + "]]></HQMusicUrl>" +
                    "</Music>" +
                    "</xml>";
                    break;
                // The count is not computed from the list here, so m must keep ArticleCount and
                // Items in step.
                case "news"://图文消息
                    sendStr = "" +
                    "<xml>" +
                    "<ToUserName><![CDATA[" + CData(m.FromUserName) + "]]></ToUserName>" +
                    "<FromUserName><![CDATA[" + CData(m.ToUserName) + "]]></FromUserName>" +
                    "<CreateTime>" + Get_longtime() + "</CreateTime>" +
                    "<MsgType><![CDATA[news]]></MsgType>" +
                    "<ArticleCount>" + m.ArticleCount + "</ArticleCount>" +
                    "<Articles>" + getItemStr(m.Items) + "</Articles>" +
                    "</xml>";

                    break;
                default://暂不支持的类型
                    break;
            }

            return sendStr;
        }

        //获取图文列表字符串
        private string getItemStr(List<MsgItem> list)
        {
            // Writes one item element per entry in list order. Two entries give two item blocks
            // back to back, with no separators.
            string rstr = string.Empty;
            // Items must not be null. An empty list gives an empty Articles element.
            foreach (var item in list)
            {
                rstr += "<item>";
                rstr += "<Title><![CDATA["+CData(item.Title)+"]]></Title>";
                rstr += "<Description><![CDATA["+CData(item.Description)+"]]></Description>";
                rstr += "<PicUrl><![CDATA["+CData(item.PicUrl)+"]]></PicUrl>";
                rstr += "<Url><![CDATA["+CData(item.Url)+"]]></Url>";
                rstr += "</item>";
            }
            return rstr;
        }

        //拆分CDATA结束标记，使文本完整保留在CDATA段内
        private static string CData(string value)
        {
            // Splits each "]]>" so a value cannot close its CDATA section early: "a]]>b" becomes
            // "a]]]]><![CDATA[>b", which an XML reader joins back into "a]]>b".
            return value == null ? null : value.Replace("]]>", "]]]]><![CDATA[>");
        }

        //获取标准时间戳
        public long Get_longtime()
        {
            // Whole seconds since 1970-01-01 UTC.
            DateTime timeStamp = new DateTime(1970, 1, 1);  //得到1970年的时间戳
            // The epoch value has unspecified kind, and DateTime subtraction works on raw ticks.
            // Subtracting it from UtcNow therefore gives elapsed UTC time with no local offset
            // applied.
            TimeSpan toNow = DateTime.UtcNow.Subtract(timeStamp);
            // The cast truncates toward zero and drops the fractional second, so 12.9 total
            // seconds gives 12.
            long time = (long)toNow.TotalSeconds;
            return time;
        }
    }
}
