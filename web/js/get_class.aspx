<%@ Page Language="C#" Inherits="js_get_class" %>
