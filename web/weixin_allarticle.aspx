<%@ Page Language="C#" Inherits="weixin_allarticle" %>
