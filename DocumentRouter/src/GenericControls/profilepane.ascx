<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="profilepane.ascx.cs" Inherits="GenericControls.ProfilePane" %>
<asp:Table ID="tbHeader" runat="server" />
<asp:Table ID="tbContent" runat="server" />
