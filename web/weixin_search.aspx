<%@ Page Language="C#" Inherits="Search" %>
