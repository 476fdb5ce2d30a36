<%@ Page Language="C#" Inherits="weixin_article" %>
