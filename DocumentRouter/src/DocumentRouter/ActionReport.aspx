<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ActionReport.aspx.cs" Inherits="DocumentRouter.ActionReport" %>
<%@ Register Assembly="Telerik.Web.UI" Namespace="Telerik.Web.UI" TagPrefix="telerik" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>DocumentRouter - Actie rapport</title>
    <link rel="stylesheet" type="text/css" href="../Data/DocumentRouter.css" />
    <script type="text/javascript" src="../Scripts/DocumentRouter.js"></script>
</head>
<body>
    <form id="ActionReportForm" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <telerik:RadWindowManager ID="RadWindowManager1" runat="server" />
        <telerik:RadFormDecorator ID="RadFormDecorator1" runat="server" />
        <table class="Header" width="100%">
            <tr>
                <td><asp:Image ID="Image1" runat="server" ImageUrl="~/images/logo.png" AlternateText="" /></td>
                <td width="100%"><asp:Label ID="lblHeader" runat="server" CssClass="HeaderText" /></td>
                <td nowrap="nowrap">
                    <asp:ImageButton ID="btnSettings" runat="server" ImageUrl="~/images/settings.png" AlternateText="Instellingen" ToolTip="Instellingen" />
                    <asp:ImageButton ID="btnHelp" runat="server" ImageUrl="~/images/help.png" AlternateText="Help" ToolTip="Help" />
                    <asp:ImageButton ID="btnDocRouter" runat="server" ImageUrl="~/images/logo.png" AlternateText="DocumentRouter" ToolTip="DocumentRouter" />
                    <asp:ImageButton ID="btnLogOut" runat="server" ImageUrl="~/images/logout.png" AlternateText="Afmelden" ToolTip="Afmelden" />
                </td>
            </tr>
        </table>
        <asp:Label ID="lblError" runat="server" CssClass="Error" />
        <asp:Image ID="waitImg" runat="server" ImageUrl="~/images/wait.gif" AlternateText="" CssClass="Wait" />
        <telerik:RadAjaxPanel ID="RadAjaxPanel1" runat="server">
            <asp:Table ID="tbHeader" runat="server" />
            <table class="PaneContent" width="100%">
                <tr>
                    <td><asp:Label ID="lblAction" runat="server" Text="Actie" /></td>
                    <td>
                        <asp:DropDownList ID="dpActions" runat="server">
                            <asp:ListItem Text="(alle)" Value="" />
                            <asp:ListItem Text="Document verwijderd" Value="Delete document" />
                            <asp:ListItem Text="Document behandeld" Value="Hide document" />
                            <asp:ListItem Text="Document opgeslagen" Value="Store document" />
                            <asp:ListItem Text="Document gepubliceerd" Value="Publish document" />
                            <asp:ListItem Text="Profiel opgeslagen" Value="Profile saved" />
                            <asp:ListItem Text="Document toegevoegd" Value="Document uploaded" />
                            <asp:ListItem Text="Instellingen geopend" Value="Settings clicked" />
                        </asp:DropDownList>
                    </td>
                </tr>
                <tr>
                    <td><asp:Label ID="lblPhrase" runat="server" Text="Van" /></td>
                    <td><telerik:RadDateTimePicker ID="txtDateFrom" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label1" runat="server" Text="Tot" /></td>
                    <td><telerik:RadDateTimePicker ID="txtDateEnd" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label2" runat="server" Text="Gebruiker" /></td>
                    <td><asp:TextBox ID="txtUserName" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label3" runat="server" Text="Documenttitel" /></td>
                    <td><asp:TextBox ID="txtDocumentTitle" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label4" runat="server" Text="Documentnummer" /></td>
                    <td><asp:TextBox ID="txtItemID" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label5" runat="server" Text="Archief" /></td>
                    <td><asp:TextBox ID="txtDatabaseTitle" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label6" runat="server" Text="Veldnaam" /></td>
                    <td><asp:TextBox ID="txtFieldName" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label7" runat="server" Text="Veldwaarde" /></td>
                    <td>
                        <asp:TextBox ID="txtFieldValue" runat="server" />
                        <asp:ImageButton ID="btnSearch" runat="server" ImageUrl="~/images/search.png" AlternateText="Zoeken" ToolTip="Zoeken" />
                    </td>
                </tr>
            </table>
            <asp:Label ID="lblDocuments" runat="server" Text="Gevonden acties" />
            <asp:DataGrid ID="dgDocs" runat="server" AutoGenerateColumns="False" AllowPaging="True" PageSize="20" Width="100%" CssClass="Docs" PagerStyle-Mode="NumericPages">
                <Columns>
                    <asp:ButtonColumn DataTextField="ActionDate" HeaderText="Datum" />
                    <asp:ButtonColumn DataTextField="LogID" HeaderText="Nr" />
                    <asp:ButtonColumn DataTextField="Action" HeaderText="Actie" />
                    <asp:BoundColumn DataField="UserName" HeaderText="Gebruiker" />
                    <asp:BoundColumn DataField="Title" HeaderText="Document" />
                    <asp:BoundColumn DataField="ItemID" HeaderText="Documentnummer" />
                    <asp:BoundColumn DataField="DatabaseTitle" HeaderText="Archief" />
                    <asp:BoundColumn DataField="SourceDatabaseTitle" HeaderText="Bron" />
                    <asp:BoundColumn DataField="FieldCount" HeaderText="Velden" />
                </Columns>
            </asp:DataGrid>
        </telerik:RadAjaxPanel>
        <asp:ImageButton ID="btnExportExcel" runat="server" ImageUrl="~/images/save.png" AlternateText="Naar Excel" ToolTip="Naar Excel" OnClick="btnExportExcel_Click" />
    </form>
</body>
</html>
