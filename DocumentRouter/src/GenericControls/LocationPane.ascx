<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="LocationPane.ascx.cs" Inherits="GenericControls.LocationPane" %>
<asp:Table ID="tbHeader" runat="server" />
<asp:Table ID="tbContent" runat="server" />
