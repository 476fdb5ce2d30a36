<%@ Page Language="C#" Inherits="weixin_xinwen" %>
