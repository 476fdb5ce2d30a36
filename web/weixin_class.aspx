<%@ Page Language="C#" Inherits="weixin_class" %>
