<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UploadPage.aspx.cs" Inherits="DocumentRouter.UploadPage" %>
<%@ Register Assembly="Telerik.Web.UI" Namespace="Telerik.Web.UI" TagPrefix="telerik" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>DocumentRouter - Toevoegen</title>
    <link rel="stylesheet" type="text/css" href="../Data/DocumentRouter.css" />
    <script type="text/javascript" src="../Scripts/DocumentRouter.js"></script>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <table class="Header" width="100%">
            <tr>
                <td><asp:Image ID="Image1" runat="server" ImageUrl="~/images/logo.png" AlternateText="" /></td>
                <td width="100%"><asp:Label ID="lblHeader" runat="server" CssClass="HeaderText" /></td>
                <td nowrap="nowrap">
                    <asp:ImageButton ID="btnSettings" runat="server" ImageUrl="~/images/settings.png" AlternateText="Instellingen" ToolTip="Instellingen" />
                    <asp:ImageButton ID="btnLogOut" runat="server" ImageUrl="~/images/logout.png" AlternateText="Afmelden" ToolTip="Afmelden" />
                </td>
            </tr>
        </table>
        <asp:Label ID="lblError" runat="server" CssClass="Error" />
        <asp:Image ID="waitImg" runat="server" ImageUrl="~/images/wait.gif" AlternateText="" CssClass="Wait" />
        <table class="Main" width="100%">
            <tr>
                <td class="LeftPane" valign="top">
                    <asp:Button ID="btnTabReport" runat="server" Text="Overzicht" CssClass="TabButton" OnClick="btnTabLeft_Click" />
                    <asp:Button ID="btnTabSearch" runat="server" Text="Zoeken" CssClass="TabButton" OnClick="btnTabLeft_Click" />
                    <asp:Button ID="btnTabAdd" runat="server" Text="Toevoegen" CssClass="TabButton" OnClick="btnTabLeft_Click" />
                    <div class="PaneContent">
                        <asp:Label ID="Label1" runat="server" Text="Bestand" /><br />
                        <asp:FileUpload ID="FileUpload1" runat="server" />
                        <telerik:RadProgressManager ID="RadProgressManager1" runat="server" />
                        <telerik:RadProgressArea ID="RadProgressArea1" runat="server" />
                        <asp:HiddenField ID="DatabaseHidden" runat="server" />
                        <asp:HiddenField ID="DBPathIDHidden" runat="server" />
                        <asp:HiddenField ID="ProfilesHidden" runat="server" />
                        <asp:Label ID="lblUploadedFiles" runat="server" Text="Toegevoegd" /><br />
                        <asp:TextBox ID="txtUploadedFiles" runat="server" TextMode="MultiLine" Rows="5" ReadOnly="true" />
                    </div>
                </td>
                <td class="ViewPane" valign="top" width="100%">
                    <div id="subFrame" runat="server" class="Frame">
                        <iframe id="UploadProfile" runat="server" src="UploadProfile.aspx" frameborder="no" width="100%" height="100%"></iframe>
                    </div>
                </td>
            </tr>
        </table>
    </form>
</body>
</html>
