<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PopupActionReport.aspx.cs" Inherits="DocumentRouter.PopupActionReport" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>DocumentRouter - Actie</title>
    <link rel="stylesheet" type="text/css" href="../Data/DocumentRouter.css" />
</head>
<body>
    <form id="Form1" runat="server">
        <table id="tblSettings" runat="server" width="100%"><tr><td></td></tr></table>
        <asp:Label ID="lblError" runat="server" CssClass="Error" />
        <asp:PlaceHolder ID="PlaceHolder1" runat="server" />
    </form>
</body>
</html>
