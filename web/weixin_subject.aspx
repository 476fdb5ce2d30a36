<%@ Page Language="C#" Inherits="weixin_subject" %>
