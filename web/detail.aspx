<%@ Page Language="C#" Inherits="detail" %>
