<%@ Page Language="C#" Inherits="weixin_base" %>
