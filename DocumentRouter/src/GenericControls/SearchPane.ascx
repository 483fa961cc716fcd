<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="SearchPane.ascx.cs" Inherits="GenericControls.SearchPane" %>
<asp:Table ID="tbHeader" runat="server" />
<asp:Table ID="tbContent" runat="server" CssClass="PaneContent" Width="100%">
    <asp:TableRow>
        <asp:TableCell>
            <asp:Label ID="lblArchive" runat="server" Text="Archief" /><br />
            <asp:DropDownList ID="dpDatabases" runat="server" />
        </asp:TableCell>
    </asp:TableRow>
    <asp:TableRow>
        <asp:TableCell>
            <asp:Label ID="lblPhrase" runat="server" Text="Zoek in tekst" /><br />
            <asp:TextBox ID="textPhrase" runat="server" />
        </asp:TableCell>
    </asp:TableRow>
    <asp:TableRow>
        <asp:TableCell>
            <asp:Label ID="Label1" runat="server" Text="Zoek in profiel" /><br />
            <asp:TextBox ID="textProfile" runat="server" />
            <asp:ImageButton ID="m_btnSearch" runat="server" ImageUrl="~/images/search.png" AlternateText="Zoeken" ToolTip="Zoeken" />
        </asp:TableCell>
    </asp:TableRow>
    <asp:TableRow>
        <asp:TableCell>
            <asp:Label ID="lblDocuments" runat="server" Text="Documenten" />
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
