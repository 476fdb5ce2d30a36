<%@ Page Language="C#" Inherits="cms_manager_make_html_M_manual" %>
