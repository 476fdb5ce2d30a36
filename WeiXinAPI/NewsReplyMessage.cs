/*
 * Reply message that carries a list of articles. Parse reads the common header elements, an
 * optional Articles element whose children become Article objects, and a required FuncFlag.
 * ToString writes the header, an ArticleCount taken from the list, one item block per article and
 * FuncFlag. Articles is a public list that callers can fill directly before calling ToString.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace WeiXinAPI
{
    public class NewsReplyMessage : Message
    {
        /// <summary>
        /// May be null. Null and an empty list both give an ArticleCount of 0, and both suppress
        /// the Articles block in ToString.
        /// </summary>
        public List<Article> Articles;
        private string _funcFlag;

        public NewsReplyMessage()
        {
            this.MsgType = MessageType.News;
            this.Direction = MessageDirection.Reply;
            // Default flag for new replies; Parse replaces it with the FuncFlag text from the XML.
            this.FuncFlag = "1";
        }

        /// <summary>
        /// 图文个数,上限为10条
        /// </summary>
        public int ArticleCount
        {
            // Derived from the list on each call. For example, three added articles give 3, and a
            // null list gives 0.
            get { return this.Articles == null ? 0 : this.Articles.Count; }
        }

        public string FuncFlag
        {
            get { return _funcFlag; }
            set { _funcFlag = value; }
        }

        /// <summary>
        /// Header elements and FuncFlag are required and any missing one returns false; Articles is
        /// optional. Exceptions, including a non-numeric CreateTime, are caught and reported as
        /// false.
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
                // With no resolver, LoadXml will not fetch external resources referenced by the
                // input.
                xmlMessage.XmlResolver = null;
                xmlMessage.LoadXml(xmlMessageString);
                var root = xmlMessage.DocumentElement;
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
                    if (createTime == null) return false;

                    // 解析CreateTime
                    this.CreateTime = Convert.ToInt64(createTime.InnerText);

                    // 解析Items
                    var articles = root.SelectSingleNode("Articles");
                    // When Articles is absent or has no children, the Articles member is not
                    // touched and keeps any list it held before Parse.
                    if (articles != null)
                    {
                        if (articles.HasChildNodes)
                        {
                            // A new list replaces any earlier one, so parsing twice does not
                            // append to old articles.
                            this.Articles = new List<Article>();
                            // Every child node is treated as an article, whatever its name. One
                            // child missing any of Title, Discription, PicUrl or Url makes the
                            // whole parse return false, and the list then holds only the articles
                            // read so far.
                            foreach (XmlNode nodeItem in articles.ChildNodes)
                            {
                                var title = nodeItem.SelectSingleNode("Title");
                                if (title == null) return false;
                                var titleStr = title.InnerText;

                                // The element name spelled "Discription" must match exactly, and
                                // ToString writes the same spelling, so reading and writing stay
                                // in step.
                                var discription = nodeItem.SelectSingleNode("Discription");
                                if (discription == null) return false;
                                var discriptionStr = discription.InnerText;

                                var picUrl = nodeItem.SelectSingleNode("PicUrl");
                                if (picUrl == null) return false;
                                var picUrlStr = picUrl.InnerText;

                                var url = nodeItem.SelectSingleNode("Url");
                                if (url == null) return false;
                                var urlStr = url.InnerText;

                                this.Articles.Add(new Article(titleStr, discriptionStr, picUrlStr, urlStr));
                            }
                        }
                    }
                    // FuncFlag is checked after the articles, so a missing flag fails the parse
                    // even when the articles were read.
                    var funcFlag = root.SelectSingleNode("FuncFlag");
                    if (funcFlag == null) return false;
                    this.FuncFlag = funcFlag.InnerText;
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
            // 图文消息模板参考：
            string xmlFormat = @"<xml>" + Environment.NewLine +
                                   "<ToUserName><![CDATA[{0}]]></ToUserName>" + Environment.NewLine +
                                   "<FromUserName><![CDATA[{1}]]></FromUserName>" + Environment.NewLine +
                                   "<CreateTime>{2}</CreateTime>" + Environment.NewLine +
                                   "<MsgType><![CDATA[{3}]]></MsgType>" + Environment.NewLine +
                                   "<ArticleCount>{4}</ArticleCount>" + Environment.NewLine;
            // ArticleCount is written even when it is 0; in that case no Articles block follows.
            string returnStr = string.Format(xmlFormat, CData(ToUserName), CData(FromUserName), CreateTime, CData(MsgType), ArticleCount);

            // 把图文消息拼接起来
            if (this.Articles != null && this.Articles.Count > 0)
            {
                // Each article becomes an item element. Its four text values are passed through
                // CData because they are placed inside CDATA sections.
                returnStr += "<Articles>" + Environment.NewLine;
                foreach (var article in Articles)
                {
                    returnStr += "<item>" + Environment.NewLine +
                                 "<Title><![CDATA[" + CData(article.Title) + "]]></Title>" + Environment.NewLine +
                                 "<Discription><![CDATA[" + CData(article.Description) + "]]></Discription>" + Environment.NewLine +
                                 "<PicUrl><![CDATA[" + CData(article.PicUrl) + "]]></PicUrl>" + Environment.NewLine +
                                 "<Url><![CDATA[" + CData(article.Url) + "]]></Url>" + Environment.NewLine +
                                 "</item>" + Environment.NewLine;
                }
                returnStr += "</Articles>" + Environment.NewLine;
            }
            // FuncFlag is inserted as plain element text without CDATA; a null flag yields an
            // empty element.
            returnStr += "<FuncFlag>" + FuncFlag + "</FuncFlag>" + Environment.NewLine + "</xml>";
            return returnStr;
        }

        //拆分CDATA结束标记，使文本完整保留在CDATA段内
        private static string CData(string value)
        {
            // Example: a Title "A]]>B" becomes "A]]]]><![CDATA[>B", which closes one CDATA section
            // after "A]]" and opens another for ">B", so readers see "A]]>B".
            return value == null ? null : value.Replace("]]>", "]]]]><![CDATA[>");
        }


    }
}
