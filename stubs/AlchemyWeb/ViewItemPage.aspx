<%@ Page Language="C#" %>
<%@ Import Namespace="System.IO" %>
<%@ Import Namespace="System.Linq" %>
<%@ Import Namespace="System.Xml.Linq" %>
<%-- Stand-in for the AlchemyWeb viewer: shows the title and the stored file of item ItemID of the
     database titled Database, read through the archive engine stand-in. --%>
<script runat="server">
    protected string ItemTitle = "";
    protected string Text = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        string server = Environment.GetEnvironmentVariable("ALCHEMY_SERVER");
        string title = Request["Database"] ?? "";
        XElement database = XDocument.Load(Path.Combine(server, "AlchemyServer.xml")).Root.Elements("Database")
            .FirstOrDefault(d => ((string)d.Attribute("Title")).Replace("&", "_") == title);
        if (database == null)
        {
            ItemTitle = "Archief niet gevonden: " + title;
            return;
        }
        AltaLix.AdvApplicationClass engine = new AltaLix.AdvApplicationClass();
        AltaLix.Item item = engine.Databases.Add(Path.Combine(server, (string)database.Attribute("Name"))).GetItemByID(int.Parse(Request["ItemID"] ?? "-1"));
        if (item == null || item.IsFolder)
        {
            ItemTitle = "Document niet gevonden.";
            return;
        }
        if (Request["Download"] == "1")
        {
            Response.ContentType = "application/octet-stream";
            Response.AddHeader("Content-Disposition", "attachment; filename=\"" + Path.GetFileName(item.Path) + "\"");
            Response.WriteFile(item.Path);
            Response.End();
        }
        ItemTitle = item.Title;
        byte[] bytes = File.ReadAllBytes(item.Path);
        Text = Array.IndexOf(bytes, (byte)0) < 0 ? System.Text.Encoding.UTF8.GetString(bytes) : "";
    }
</script>
<!DOCTYPE html>
<html>
<head><title><%= Server.HtmlEncode(ItemTitle) %></title></head>
<body>
    <h3 id="ItemTitle"><%= Server.HtmlEncode(ItemTitle) %></h3>
    <pre id="ItemText"><%= Server.HtmlEncode(Text) %></pre>
    <% if (Request["ItemID"] != null && Text == "" && ItemTitle != "") { %>
    <a href="ViewItemPage.aspx?Database=<%= Server.UrlEncode(Request["Database"]) %>&amp;ItemID=<%= Server.UrlEncode(Request["ItemID"]) %>&amp;Download=1">Bestand openen</a>
    <% } %>
</body>
</html>
