<%@ Page Language="C#" AutoEventWireup="true" Inherits="LANRANIA.TempForm.WebForm1" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>月结转批处理</title></head>
<body>
<form id="form1" runat="server">
  <asp:Label ID="Label1" runat="server" Text="小区 7，2010-07 月结转" /><br />
  <asp:Button ID="Button1" runat="server" Text="每月批处理" OnClick="Button1_Click" />
  <asp:Button ID="Button2" runat="server" Text="Button2" OnClick="Button2_Click" />
</form>
</body>
</html>
