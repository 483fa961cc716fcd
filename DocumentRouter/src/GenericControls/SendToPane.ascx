<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="SendToPane.ascx.cs" Inherits="GenericControls.SendToPane" %>
<asp:Table ID="tbHeader" runat="server" />
<asp:Table ID="tbContent" runat="server">
    <asp:TableRow>
        <asp:TableCell>
            <asp:Label ID="lblSendTo" runat="server" Text="Adresboek" /><br />
            <asp:ListBox ID="ListMail2" runat="server" Rows="8" Width="100%" />
        </asp:TableCell>
    </asp:TableRow>
    <asp:TableRow>
        <asp:TableCell>
            <asp:Label ID="lblEmail" runat="server" Text="E-mail" /><br />
            <asp:TextBox ID="textMail" runat="server" Width="80%" />
            <input type="image" id="btnTo" runat="server" src="~/images/add.png" alt="Toevoegen" title="Toevoegen" />
            <input type="image" id="btnDelete" runat="server" src="~/images/remove.png" alt="Verwijderen" title="Verwijderen" />
        </asp:TableCell>
    </asp:TableRow>
    <asp:TableRow>
        <asp:TableCell>
            <div id="divNames">
                <asp:ListBox ID="ListMailTo" runat="server" Rows="5" Width="100%" />
            </div>
            <input type="hidden" id="SelectedMail" runat="server" />
        </asp:TableCell>
    </asp:TableRow>
</asp:Table>
