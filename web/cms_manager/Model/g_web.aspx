<%@ Page Language="C#" Inherits="g_web" %>
