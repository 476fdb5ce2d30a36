namespace WeiXinAPI
{
    /// <summary>
    /// Builds the JSON body for uploading up to five news articles. Article 1 is always written.
    /// Articles 2 to 5 are written only when their thumb media id is set.
    /// </summary>
    public class NewsMessage : Message
    {
        public override string GetJson()
        {
            // Each extra article starts with a comma, so it can be appended right after article 1
            // inside the array.
            string infos = "";
            // A null or empty thumb media id drops the whole article, even when its other fields
            // are filled.
            if (!string.IsNullOrEmpty(this.thumbMediaId2)) { infos += ",{\"thumb_media_id\":\"" + this.thumbMediaId2 + "\",\"author\":\"" + this.author2 + "\",\"title\":\"" + this.title2 + "\",\"content_source_url\":\"" + this.url2 + "\",\"content\":\"" + this.description2 + "\",\"digest\":\"" + this.digest2 + "\",\"show_cover_pic\":\"" + this.show_cover_pic2 + "\"}"; }
            if (!string.IsNullOrEmpty(this.thumbMediaId3)) { infos += ",{\"thumb_media_id\":\"" + this.thumbMediaId3 + "\",\"author\":\"" + this.author3 + "\",\"title\":\"" + this.title3 + "\",\"content_source_url\":\"" + this.url3 + "\",\"content\":\"" + this.description3 + "\",\"digest\":\"" + this.digest3 + "\",\"show_cover_pic\":\"" + this.show_cover_pic3 + "\"}"; }
            if (!string.IsNullOrEmpty(this.thumbMediaId4)) { infos += ",{\"thumb_media_id\":\"" + this.thumbMediaId4 + "\",\"author\":\"" + this.author4 + "\",\"title\":\"" + this.title4 + "\",\"content_source_url\":\"" + this.url4 + "\",\"content\":\"" + this.description4 + "\",\"digest\":\"" + this.digest4 + "\",\"show_cover_pic\":\"" + this.show_cover_pic4 + "\"}"; }
            if (!string.IsNullOrEmpty(this.thumbMediaId5)) { infos += ",{\"thumb_media_id\":\"" + this.thumbMediaId5 + "\",\"author\":\"" + this.author5 + "\",\"title\":\"" + this.title5 + "\",\"content_source_url\":\"" + this.url5 + "\",\"content\":\"" + this.description5 + "\",\"digest\":\"" + this.digest5 + "\",\"show_cover_pic\":\"" + this.show_cover_pic5 + "\"}"; }

            // Example: with only thumbMediaId1 and thumbMediaId3 set, the array holds two objects,
            // article 1 and then article 3.
            string jsonTemplate = "{\"articles\": [{\"thumb_media_id\":\"" + this.thumbMediaId1 + "\",\"author\":\"" + this.author1 + "\",\"title\":\"" + this.title1 + "\",\"content_source_url\":\"" + this.url1 + "\",\"content\":\"" + this.description1 + "\",\"digest\":\"" + this.digest1 + "\",\"show_cover_pic\":\"" + this.show_cover_pic1 + "\"}" + infos + "]}";
            return jsonTemplate;
        }
        public override string SendJson()
        {
            return base.SendJson();
        }
    }
}
