<%@ Page Language="C#" Inherits="g_model_add" %>
