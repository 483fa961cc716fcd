<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Help.aspx.cs" Inherits="DocumentRouter.Help" %>
<%@ Register TagPrefix="cc" Namespace="WebControls" Assembly="DocumentRouter" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>DocumentRouter - Help</title>
    <link rel="stylesheet" type="text/css" href="../Data/DocumentRouter.css" />
    <script type="text/javascript" src="../Scripts/DocumentRouter.js"></script>
</head>
<body>
    <form id="HelpForm" runat="server">
        <table class="Header" width="100%">
            <tr>
                <td><asp:Image ID="Image1" runat="server" ImageUrl="~/images/logo.png" AlternateText="" /></td>
                <td width="100%"><asp:Label ID="lblHeader" runat="server" CssClass="HeaderText" /></td>
                <td nowrap="nowrap">
                    <asp:ImageButton ID="btnRefresh" runat="server" ImageUrl="~/images/refresh.png" AlternateText="Vernieuwen" ToolTip="Vernieuwen" />
                    <asp:ImageButton ID="btnDocRouter" runat="server" ImageUrl="~/images/logo.png" AlternateText="DocumentRouter" ToolTip="DocumentRouter" />
                    <asp:ImageButton ID="btnLogOut" runat="server" ImageUrl="~/images/logout.png" AlternateText="Afmelden" ToolTip="Afmelden" />
                </td>
            </tr>
        </table>
        <asp:Label ID="lblError" runat="server" CssClass="Error" />
        <asp:Image ID="waitImg" runat="server" ImageUrl="~/images/wait.gif" AlternateText="" CssClass="Wait" />
        <table id="tblHelp" runat="server" width="100%">
            <tr>
                <td>
                    <asp:Button ID="btnLookupValues" runat="server" Text="Lookup waarden" CssClass="TabButton" OnClick="btnLookupValues_Click" />
                    <asp:Label ID="lblLookup" runat="server" Text="Lookup" />
                    <asp:DropDownList ID="dpLookup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="dpLookup_SelectedIndexChanged" />
                </td>
            </tr>
            <tr>
                <td><asp:Label ID="lblHelp" runat="server" CssClass="Help" /></td>
            </tr>
            <tr>
                <td><cc:CCDynamicGrid ID="CCDynamicGrid1" runat="server" /></td>
            </tr>
        </table>
    </form>
</body>
</html>
