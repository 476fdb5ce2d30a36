<%@ Page Language="C#" Inherits="cms_manager_Model_g_setting" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>网站设置</title></head>
<body>
<form id="form1" runat="server">
<p>数据库连接：<asp:TextBox ID="data_value" runat="server" Width="500" /></p>
<p>数据库类型：<asp:DropDownList ID="data_type" runat="server">
  <asp:ListItem Value="System.Data.SqlClient">SQL Server</asp:ListItem>
  <asp:ListItem Value="Npgsql">PostgreSQL</asp:ListItem>
</asp:DropDownList></p>
<p>管理模板：<asp:TextBox ID="manage_template" runat="server" /></p>
<p>网站模板：<asp:TextBox ID="template" runat="server" /></p>
<p><asp:Button ID="Submit" runat="server" Text="提交" OnClick="Submit_Click" /></p>
</form>
</body>
</html>
