/*
 * Builds the JSON body for a list of up to five articles from numbered members (thumbMediaId1
 * through show_cover_pic5). SendJson only forwards to the base implementation.
 */
using System.Web;

namespace WeiXinAPI
{
    public class NewsMessage : Message
    {
        /// <summary>
        /// Article 1 is always written, even when its members are empty. Articles 2 to 5 are added
        /// only when their thumbMediaId is non-empty, and each one brings its own leading comma.
        /// </summary>
        public override string GetJson()
        {
            string infos = "";
            // Text fields go through JavaScriptStringEncode so quotes, backslashes and control
            // characters cannot break the JSON string. thumb_media_id and show_cover_pic are
            // inserted without encoding, and show_cover_pic is written as a quoted string.
            if (!string.IsNullOrEmpty(this.thumbMediaId2)) { infos += ",{\"thumb_media_id\":\"" + this.thumbMediaId2 + "\",\"author\":\"" + HttpUtility.JavaScriptStringEncode(this.author2) + "\",\"title\":\"" + HttpUtility.JavaScriptStringEncode(this.title2) + "\",\"content_source_url\":\"" + HttpUtility.JavaScriptStringEncode(this.url2) + "\",\"content\":\"" + HttpUtility.JavaScriptStringEncode(this.description2) + "\",\"digest\":\"" + HttpUtility.JavaScriptStringEncode(this.digest2) + "\",\"show_cover_pic\":\"" + this.show_cover_pic2 + "\"}"; }
            if (!string.IsNullOrEmpty(this.thumbMediaId3)) { infos += ",{\"thumb_media_id\":\"" + this.thumbMediaId3 + "\",\"author\":\"" + HttpUtility.JavaScriptStringEncode(this.author3) + "\",\"title\":\"" + HttpUtility.JavaScriptStringEncode(this.title3) + "\",\"content_source_url\":\"" + HttpUtility.JavaScriptStringEncode(this.url3) + "\",\"content\":\"" + HttpUtility.JavaScriptStringEncode(this.description3) + "\",\"digest\":\"" + HttpUtility.JavaScriptStringEncode(this.digest3) + "\",\"show_cover_pic\":\"" + this.show_cover_pic3 + "\"}"; }
            // Each slot is checked on its own. If thumbMediaId2 is empty but thumbMediaId3 is set,
            // the array holds articles 1 and 3, in that order.
            if (!string.IsNullOrEmpty(this.thumbMediaId4)) { infos += ",{\"thumb_media_id\":\"" + this.thumbMediaId4 + "\",\"author\":\"" + HttpUtility.JavaScriptStringEncode(this.author4) + "\",\"title\":\"" + HttpUtility.JavaScriptStringEncode(this.title4) + "\",\"content_source_url\":\"" + HttpUtility.JavaScriptStringEncode(this.url4) + "\",\"content\":\"" + HttpUtility.JavaScriptStringEncode(this.description4) + "\",\"digest\":\"" + HttpUtility.JavaScriptStringEncode(this.digest4) + "\",\"show_cover_pic\":\"" + this.show_cover_pic4 + "\"}"; }
            if (!string.IsNullOrEmpty(this.thumbMediaId5)) { infos += ",{\"thumb_media_id\":\"" + this.thumbMediaId5 + "\",\"author\":\"" + HttpUtility.JavaScriptStringEncode(this.author5) + "\",\"title\":\"" + HttpUtility.JavaScriptStringEncode(this.title5) + "\",\"content_source_url\":\"" + HttpUtility.JavaScriptStringEncode(this.url5) + "\",\"content\":\"" + HttpUtility.JavaScriptStringEncode(this.description5) + "\",\"digest\":\"" + HttpUtility.JavaScriptStringEncode(this.digest5) + "\",\"show_cover_pic\":\"" + this.show_cover_pic5 + "\"}"; }

            // The shape is {"articles": [article1, article2..]}; infos already starts with a
            // comma, or is empty when only article 1 is present.
            string jsonTemplate = "{\"articles\": [{\"thumb_media_id\":\"" + this.thumbMediaId1 + "\",\"author\":\"" + HttpUtility.JavaScriptStringEncode(this.author1) + "\",\"title\":\"" + HttpUtility.JavaScriptStringEncode(this.title1) + "\",\"content_source_url\":\"" + HttpUtility.JavaScriptStringEncode(this.url1) + "\",\"content\":\"" + HttpUtility.JavaScriptStringEncode(this.description1) + "\",\"digest\":\"" + HttpUtility.JavaScriptStringEncode(this.digest1) + "\",\"show_cover_pic\":\"" + this.show_cover_pic1 + "\"}" + infos + "]}";
            return jsonTemplate;
        }
        public override string SendJson()
        {
            return base.SendJson();
        }
    }
}
