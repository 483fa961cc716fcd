<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ReportPane.ascx.cs" Inherits="GenericControls.ReportPane" %>
<asp:Table ID="tbHeader" runat="server" />
<asp:Table ID="tbContent" runat="server" CssClass="PaneContent" Width="100%">
    <asp:TableRow>
        <asp:TableCell>
            <asp:Label ID="Label1" runat="server" Text="Overzicht" />
            <asp:DropDownList ID="listReport" runat="server" AutoPostBack="true" />
            <asp:ImageButton ID="m_btnRefresh" runat="server" ImageUrl="~/images/refresh.png" AlternateText="Vernieuwen" ToolTip="Vernieuwen" />
        </asp:TableCell>
    </asp:TableRow>
    <asp:TableRow>
        <asp:TableCell>
            <asp:Label ID="lblDocuments" runat="server" Text="Documenten" />
            <asp:ImageButton ID="m_btnHide" runat="server" ImageUrl="~/images/hide.png" AlternateText="Behandeld" ToolTip="Markeren als behandeld" />
            <asp:ImageButton ID="m_btnDelete" runat="server" ImageUrl="~/images/delete.png" AlternateText="Verwijderen" ToolTip="Verwijderen" />
        </asp:TableCell>
    </asp:TableRow>
    <asp:TableRow>
        <asp:TableCell>
            <asp:DataGrid ID="dgDocs" runat="server" AutoGenerateColumns="False" AllowPaging="True" PageSize="5" Width="100%" CssClass="Docs"
                SelectedItemStyle-CssClass="DocsSelected" PagerStyle-Mode="NumericPages">
                <Columns>
                    <asp:BoundColumn DataField="_ID" Visible="False" />
                    <asp:ButtonColumn DataTextField="_ID" CommandName="Select" HeaderText="Nr" />
                    <asp:ButtonColumn DataTextField="_Title" CommandName="Select" HeaderText="Titel" />
                    <asp:ButtonColumn DataTextField="_FullTitle" CommandName="Select" Visible="False" />
                    <asp:BoundColumn DataField="_DBPath" Visible="False" />
                </Columns>
            </asp:DataGrid>
        </asp:TableCell>
    </asp:TableRow>
</asp:Table>
