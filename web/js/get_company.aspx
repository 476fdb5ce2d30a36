<%@ Page Language="C#" Inherits="js_get_company" %>
