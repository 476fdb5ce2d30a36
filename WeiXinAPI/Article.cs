/*
 * Holds one article of a news reply, with its title, description, picture address and link. The
 * constructor sets all four, and each can be changed later.
 */
namespace WeiXinAPI
{
    /// <summary>
    /// 图文回复中的一篇文章
    /// </summary>
    public class Article
    {
        public Article(string title, string description, string picUrl, string url)
        {
            this.Title = title;
            this.Description = description;
            this.PicUrl = picUrl;
            this.Url = url;
        }

        public string Title { get; set; }
        public string Description { get; set; }
        public string PicUrl { get; set; }
        public string Url { get; set; }
    }
}
