<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Settings.aspx.cs" Inherits="DocumentRouter.Settings" %>
<%@ Register TagPrefix="cc" Namespace="WebControls" Assembly="DocumentRouter" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>DocumentRouter - Instellingen</title>
    <link rel="stylesheet" type="text/css" href="../Data/DocumentRouter.css" />
    <script type="text/javascript" src="../Scripts/DocumentRouter.js"></script>
</head>
<body>
    <form id="SettingsForm" runat="server">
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
        <table id="tblSettings" runat="server" width="100%">
            <tr>
                <td>
                    <asp:Button ID="btnGeneral" runat="server" Text="Instellingen" CssClass="TabButton" OnClick="btnGeneral_Click" />
                    <asp:Button ID="btnMail" runat="server" Text="E-mail groepen" CssClass="TabButton" OnClick="btnMail_Click" />
                    <asp:Button ID="btnArchive" runat="server" Text="Archieven" CssClass="TabButton" OnClick="btnArchive_Click" />
                    <asp:Button ID="btnTabReport" runat="server" Text="Overzichten" CssClass="TabButton" OnClick="btnTabReport_Click" />
                    <asp:Button ID="btnTabProfile" runat="server" Text="Profielen" CssClass="TabButton" OnClick="btnTabProfile_Click" />
                    <asp:Button ID="btnField" runat="server" Text="Profielvelden" CssClass="TabButton" OnClick="btnField_Click" />
                    <asp:Button ID="btnAdmin" runat="server" Text="Beheerders" CssClass="TabButton" OnClick="btnAdmin_Click" />
                    <asp:Button ID="btnSkins" runat="server" Text="Skins" CssClass="TabButton" OnClick="btnSkins_Click" />
                    <asp:Button ID="btnRoles" runat="server" Text="Rollen" CssClass="TabButton" OnClick="btnRoles_Click" />
                    <asp:Button ID="btnLookup" runat="server" Text="Lookups" CssClass="TabButton" OnClick="btnLookups_Click" />
                    <asp:Button ID="btnLookupValues" runat="server" Text="Lookup waarden" CssClass="TabButton" OnClick="btnLookupValues_Click" />
                </td>
            </tr>
            <tr>
                <td>
                    <asp:Label ID="lblArchive" runat="server" Text="Archief" />
                    <asp:DropDownList ID="dpArchive" runat="server" AutoPostBack="true" OnSelectedIndexChanged="dpArchive_SelectedIndexChanged" />
                    <asp:Button ID="btnInitDB" runat="server" Text="Init DB" OnClick="btnInitDB_Click" />
                    <asp:Label ID="lblProfile" runat="server" Text="Profiel" />
                    <asp:DropDownList ID="dpProfile" runat="server" AutoPostBack="true" OnSelectedIndexChanged="dpProfile_SelectedIndexChanged" />
                    <asp:Label ID="lblAlachemyFields" runat="server" Text="Archiefvelden" />
                    <asp:DropDownList ID="dpAlchemyFields" runat="server" />
                    <asp:Button ID="btnAddAlchemyField" runat="server" Text="Veld toevoegen" OnClick="btnAddAlchemyField_Click" />
                    <asp:Label ID="lblSkins" runat="server" Text="Skin" />
                    <asp:DropDownList ID="dpSkins" runat="server" AutoPostBack="true" OnSelectedIndexChanged="dpSkins_SelectedIndexChanged" />
                    <asp:Label ID="lblLookup" runat="server" Text="Lookup" />
                    <asp:DropDownList ID="dpLookup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="dpLookup_SelectedIndexChanged" />
                    <asp:Button ID="btnAddDatabases" runat="server" Text="Archieven toevoegen" OnClick="btnAddDatabases_Click" />
                    <asp:Button ID="btnReloadAlchemy" runat="server" Text="Archiefprogramma herladen" OnClick="btnReloadAlchemy_Click" />
                    <asp:Button ID="btnShowLicenses" runat="server" Text="Licenties" OnClick="btnShowLicenses_Click" />
                    <asp:Button ID="btnPurgeProfiles" runat="server" Text="Profielen opschonen" OnClick="btnPurgeProfiles_Click" />
                </td>
            </tr>
            <tr>
                <td><asp:Label ID="lblHelp" runat="server" CssClass="Help" /></td>
            </tr>
            <tr>
                <td>
                    <cc:CCDynamicGrid ID="CCDynamicGrid1" runat="server" OnClickNew="CCDynamicGrid1_ClickNew" OnClickEdit="CCDynamicGrid1_ClickEdit"
                        OnClickSaveEdit="CCDynamicGrid1_ClickSaveEdit" OnClickSaveNew="CCDynamicGrid1_ClickSaveNew" OnClickDelete="CCDynamicGrid1_ClickDelete" />
                    <cc:CCDynamicGrid ID="CCDynamicGrid2" runat="server" OnClickEdit="CCDynamicGrid2_ClickEdit"
                        OnClickSaveEdit="CCDynamicGrid2_ClickSaveEdit" OnClickDelete="CCDynamicGrid2_ClickDelete" />
                </td>
            </tr>
        </table>
    </form>
</body>
</html>
