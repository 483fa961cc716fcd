<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Info.aspx.cs" Inherits="DocumentRouter.Info" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>DocumentRouter - Info</title>
    <link rel="stylesheet" type="text/css" href="../Data/DocumentRouter.css" />
    <script type="text/javascript" src="../Scripts/DocumentRouter.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <table class="Header" width="100%">
            <tr>
                <td><asp:Image ID="Image1" runat="server" ImageUrl="~/images/logo.png" AlternateText="" /></td>
                <td width="100%"><asp:Label ID="lblHeader" runat="server" CssClass="HeaderText" Text="Info" /></td>
                <td nowrap="nowrap">
                    <asp:ImageButton ID="btnRefresh" runat="server" ImageUrl="~/images/refresh.png" AlternateText="Vernieuwen" ToolTip="Vernieuwen" />
                    <asp:ImageButton ID="btnDocRouter" runat="server" ImageUrl="~/images/logo.png" AlternateText="DocumentRouter" ToolTip="DocumentRouter" />
                    <asp:ImageButton ID="btnLogOut" runat="server" ImageUrl="~/images/logout.png" AlternateText="Afmelden" ToolTip="Afmelden" />
                </td>
            </tr>
        </table>
        <asp:Label ID="lblError" runat="server" CssClass="Error" />
        <asp:Image ID="waitImg" runat="server" ImageUrl="~/images/wait.gif" AlternateText="" CssClass="Wait" />
        <asp:PlaceHolder ID="PlaceHolder1" runat="server" />
    </form>
</body>
</html>
