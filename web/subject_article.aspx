<%@ Page Language="C#" Inherits="subject_article" %>
