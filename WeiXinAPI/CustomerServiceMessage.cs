/*
 * Builds the JSON body of a customer service message from the fields inherited from Message, for
 * Message.SendJson to post. GetJson writes a common head carrying touser and msgtype, then appends
 * the part that the lower-cased MsgType selects.
 */
using System.Web;

namespace WeiXinAPI
{
    /// <summary>
    /// 客服消息：ToUserName 是接收者的 OpenID，MsgType 取 text、image、voice、video、music、news。
    /// Text values are JSON-escaped, as in MassMessage. An unknown MsgType gives an empty string.
    /// </summary>
    public class CustomerServiceMessage : Message
    {
        public override string GetJson()
        {
            string json = string.Empty;
            // MsgType is lower-cased here and in the switch, so "Text" or "NEWS" work as well. A
            // null MsgType throws before any case is tried.
            string head = "{\"touser\":\"" + ToUserName + "\",\"msgtype\":\"" + MsgType.ToLower() + "\",";
            switch (MsgType.ToLower())
            {
                case "text":
                    json = head + "\"text\":{\"content\":\"" + HttpUtility.JavaScriptStringEncode(Content) + "\"}}";
                    break;
                case "image":
                case "voice":
                    // Image and voice share one shape, with the type name itself as the key:
                    // MsgType "voice" with MediaId "m1" gives "voice":{"media_id":"m1"}.
                    json = head + "\"" + MsgType.ToLower() + "\":{\"media_id\":\"" + MediaId + "\"}}";
                    break;
                case "video":
                    json = head + "\"video\":{\"media_id\":\"" + MediaId + "\",\"thumb_media_id\":\"" + ThumbMediaId + "\",\"title\":\"" + HttpUtility.JavaScriptStringEncode(Title) + "\",\"description\":\"" + HttpUtility.JavaScriptStringEncode(Description) + "\"}}";
                    break;
                case "music":
                    json = head + "\"music\":{\"title\":\"" + HttpUtility.JavaScriptStringEncode(Title) + "\",\"description\":\"" + HttpUtility.JavaScriptStringEncode(Description) + "\",\"musicurl\":\"" + MusicUrl + "\",\"hqmusicurl\":\"" + HQMusicUrl + "\",\"thumb_media_id\":\"" + ThumbMediaId + "\"}}";
                    break;
                case "news":
                    string articles = string.Empty;
                    // Items must not be null here, and an empty list yields "articles":[]. Only
                    // titles and descriptions are escaped; url and picurl go in as given.
                    foreach (MsgItem item in Items)
                    {
                        articles += (articles.Length == 0 ? "" : ",") + "{\"title\":\"" + HttpUtility.JavaScriptStringEncode(item.Title) + "\",\"description\":\"" + HttpUtility.JavaScriptStringEncode(item.Description) + "\",\"url\":\"" + item.Url + "\",\"picurl\":\"" + item.PicUrl + "\"}";
                    }
                    json = head + "\"news\":{\"articles\":[" + articles + "]}}";
                    break;
            }
            return json;
        }
    }
}
