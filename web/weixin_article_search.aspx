<%@ Page Language="C#" Inherits="weixin_article_search" %>
