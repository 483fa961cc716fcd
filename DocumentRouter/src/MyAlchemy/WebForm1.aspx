<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebForm1.aspx.cs" Inherits="MyAlchemy.WebForm1" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>WebForm1</title>
</head>
<body>
    <form id="NavigationForm" runat="server">
        <asp:Label ID="Label1" runat="server" />
    </form>
</body>
</html>
