<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="DocumentRouter._Default" %>
<%@ Register Assembly="Telerik.Web.UI" Namespace="Telerik.Web.UI" TagPrefix="telerik" %>
<%@ Register TagPrefix="dr" TagName="ReportPane" Src="~/GenericControls/ReportPane.ascx" %>
<%@ Register TagPrefix="dr" TagName="SearchPane" Src="~/GenericControls/SearchPane.ascx" %>
<%@ Register TagPrefix="dr" TagName="SendToPane" Src="~/GenericControls/SendToPane.ascx" %>
<%@ Register TagPrefix="dr" TagName="LocationPane" Src="~/GenericControls/LocationPane.ascx" %>
<%@ Register TagPrefix="dr" TagName="ProfilePane" Src="~/GenericControls/profilepane.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>DocumentRouter</title>
    <link rel="stylesheet" type="text/css" href="../Data/DocumentRouter.css" />
    <script type="text/javascript" src="../Scripts/DocumentRouter.js"></script>
</head>
<body onload="InitList();">
    <form id="DefaultForm" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <telerik:RadWindowManager ID="RadWindowManager1" runat="server" />
        <telerik:RadFormDecorator ID="RadFormDecorator1" runat="server" />
        <telerik:RadAjaxPanel ID="RadAjaxPanel1" runat="server">
            <table class="Header" width="100%">
                <tr>
                    <td><asp:Image ID="Image1" runat="server" ImageUrl="~/images/logo.png" AlternateText="" /></td>
                    <td width="100%"><asp:Label ID="lblHeader" runat="server" CssClass="HeaderText" /></td>
                    <td nowrap="nowrap">
                        <asp:ImageButton ID="btnSettings" runat="server" ImageUrl="~/images/settings.png" AlternateText="Instellingen" ToolTip="Instellingen" />
                        <asp:ImageButton ID="btnActionReport" runat="server" ImageUrl="~/images/actionreport.png" AlternateText="Actie rapport" ToolTip="Actie rapport" />
                        <asp:ImageButton ID="btnHelp" runat="server" ImageUrl="~/images/help.png" AlternateText="Help" ToolTip="Help" />
                        <asp:ImageButton ID="btnLogOut" runat="server" ImageUrl="~/images/logout.png" AlternateText="Afmelden" ToolTip="Afmelden" />
                    </td>
                </tr>
            </table>
            <asp:Label ID="lblError" runat="server" CssClass="Error" />
            <asp:Image ID="waitImg" runat="server" ImageUrl="~/images/wait.gif" AlternateText="" CssClass="Wait" />
            <table class="Main" width="100%">
                <tr>
                    <td class="LeftPane" valign="top">
                        <asp:Button ID="btnTabReport" runat="server" Text="Overzicht" CssClass="TabButton" OnClick="btnTabLeft_Click" AccessKey="O" />
                        <asp:Button ID="btnTabSearch" runat="server" Text="Zoeken" CssClass="TabButton" OnClick="btnTabLeft_Click" AccessKey="Z" />
                        <asp:Button ID="btnTabAdd" runat="server" Text="Toevoegen" CssClass="TabButton" OnClick="btnTabLeft_Click" AccessKey="T" />
                        <dr:ReportPane ID="ReportPane1" runat="server" />
                        <dr:SearchPane ID="SearchPane1" runat="server" Visible="false" />
                    </td>
                    <td class="ViewPane" valign="top" width="100%">
                        <div id="subFrame" runat="server" class="Frame">
                            <iframe id="ContentFrame" runat="server" src="Navigation.aspx" frameborder="no" width="100%" height="100%"></iframe>
                        </div>
                    </td>
                    <td class="RightPane" valign="top">
                        <asp:Button ID="btnTabSendTo" runat="server" Text="Versturen" CssClass="TabButton" OnClick="btnTab_Click" />
                        <asp:Button ID="btnTabLocation" runat="server" Text="Lokatie" CssClass="TabButton" OnClick="btnTab_Click" />
                        <asp:Button ID="btnTabProfile" runat="server" Text="Profiel" CssClass="TabButton" OnClick="btnTab_Click" />
                        <dr:SendToPane ID="SendToPane1" runat="server" />
                        <dr:LocationPane ID="LocationPane1" runat="server" />
                        <dr:ProfilePane ID="ProfilePane1" runat="server" />
                        <div class="Actions">
                            <asp:ImageButton ID="btnSend" runat="server" ImageUrl="~/images/send.png" AlternateText="Versturen" ToolTip="Versturen" />
                            <asp:ImageButton ID="btnStore" runat="server" ImageUrl="~/images/store.png" AlternateText="Opslaan in archief" ToolTip="Opslaan in archief" />
                            <asp:ImageButton ID="btnPublish" runat="server" ImageUrl="~/images/publish.png" AlternateText="Publiceren" ToolTip="Publiceren" />
                            <asp:ImageButton ID="btnSave" runat="server" ImageUrl="~/images/save.png" AlternateText="Profiel opslaan" ToolTip="Profiel opslaan" />
                        </div>
                    </td>
                </tr>
            </table>
        </telerik:RadAjaxPanel>
    </form>
</body>
</html>
