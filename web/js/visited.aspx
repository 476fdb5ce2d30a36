<%@ Page Language="C#" Inherits="js_visited" %>
