<%@ Page Language="C#" Inherits="g_model" %>
