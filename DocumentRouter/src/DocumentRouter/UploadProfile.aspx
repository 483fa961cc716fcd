<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UploadProfile.aspx.cs" Inherits="DocumentRouter.UploadProfile" %>
<%@ Register Assembly="Telerik.Web.UI" Namespace="Telerik.Web.UI" TagPrefix="telerik" %>
<%@ Register TagPrefix="dr" TagName="LocationPane" Src="~/GenericControls/LocationPane.ascx" %>
<%@ Register TagPrefix="dr" TagName="ProfilePane" Src="~/GenericControls/profilepane.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>DocumentRouter - Profiel</title>
    <link rel="stylesheet" type="text/css" href="../Data/DocumentRouter.css" />
    <script type="text/javascript" src="../Scripts/DocumentRouter.js"></script>
</head>
<body onload="UploadProfileLoaded();">
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <telerik:RadFormDecorator ID="RadFormDecorator1" runat="server" />
        <telerik:RadAjaxPanel ID="RadAjaxPanel1" runat="server">
            <dr:LocationPane ID="LocationPane1" runat="server" />
            <dr:ProfilePane ID="ProfilePane1" runat="server" />
            <asp:ImageButton ID="btnSave" runat="server" ImageUrl="~/images/save.png" AlternateText="Toevoegen" ToolTip="Document toevoegen" />
            <asp:HiddenField ID="HiddenError" runat="server" />
            <asp:HiddenField ID="HiddenDatabase" runat="server" />
            <asp:HiddenField ID="HiddenDBPath" runat="server" />
            <asp:HiddenField ID="HiddenProfiles" runat="server" />
        </telerik:RadAjaxPanel>
    </form>
</body>
</html>
