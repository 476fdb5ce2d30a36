namespace WeiXinAPI
{
    /// <summary>
    /// 客服消息：ToUserName 是接收者的 OpenID，MsgType 取 text、image、voice、video、music、news。
    /// Values are inserted unescaped, as in MassMessage. An unknown MsgType gives an empty string.
    /// </summary>
    public class CustomerServiceMessage : Message
    {
        public override string GetJson()
        {
            string json = string.Empty;
            string head = "{\"touser\":\"" + ToUserName + "\",\"msgtype\":\"" + MsgType.ToLower() + "\",";
            switch (MsgType.ToLower())
            {
                case "text":
                    json = head + "\"text\":{\"content\":\"" + Content + "\"}}";
                    break;
                case "image":
                case "voice":
                    json = head + "\"" + MsgType.ToLower() + "\":{\"media_id\":\"" + MediaId + "\"}}";
                    break;
                case "video":
                    json = head + "\"video\":{\"media_id\":\"" + MediaId + "\",\"thumb_media_id\":\"" + ThumbMediaId + "\",\"title\":\"" + Title + "\",\"description\":\"" + Description + "\"}}";
                    break;
                case "music":
                    json = head + "\"music\":{\"title\":\"" + Title + "\",\"description\":\"" + Description + "\",\"musicurl\":\"" + MusicUrl + "\",\"hqmusicurl\":\"" + HQMusicUrl + "\",\"thumb_media_id\":\"" + ThumbMediaId + "\"}}";
                    break;
                case "news":
                    string articles = string.Empty;
                    foreach (MsgItem item in Items)
                    {
                        articles += (articles.Length == 0 ? "" : ",") + "{\"title\":\"" + item.Title + "\",\"description\":\"" + item.Description + "\",\"url\":\"" + item.Url + "\",\"picurl\":\"" + item.PicUrl + "\"}";
                    }
                    json = head + "\"news\":{\"articles\":[" + articles + "]}}";
                    break;
            }
            return json;
        }
    }
}
