// Stand-in for the Alchemy Platform pool service, a server program these machines lack. It answers
// getrepositorylist for real: the user named in <ASC> (encrypted with the project's Encryption)
// gets the titles of the stand-in Alchemy Server's databases that the user's roles grant, read from
// AlchemyServer.xml in the folder ALCHEMY_SERVER names. Any other function gets a non-zero code.
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using LORROTEC.Alchemy.Platform.Support;

namespace LORROTEC.Alchemy.Platform
{
    public class LORROTECPoolManager : MarshalByRefObject
    {
        public const int UnknownFunction = 1;
        private static readonly XNamespace AXML = "urn:AXML";

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public int ProcessStringStr(string XMLRequest, out string XMLResponse)
        {
            XElement request = XElement.Parse(XMLRequest);
            XMLResponse = "";
            if ((string)request.Attribute("Function") != "getrepositorylist")
                return UnknownFunction;

            string user = new Encryption().DecryptFromBase64String((string)request.Element(AXML + "ASC"));
            XElement server = XDocument.Load(Path.Combine(Environment.GetEnvironmentVariable("ALCHEMY_SERVER"), "AlchemyServer.xml")).Root;
            var granted = server.Elements("Role")
                .Where(role => role.Elements("User").Any(u => string.Equals(u.Value, user, StringComparison.OrdinalIgnoreCase)))
                .SelectMany(role => ((string)role.Attribute("Databases") ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                .Distinct().ToList();

            // The answer carries its schema, so that an empty list still reads as an empty Repository table.
            DataSet response = new DataSet("AXMLResponse") { Namespace = AXML.NamespaceName };
            DataTable repositories = response.Tables.Add("Repository");
            repositories.Columns.Add("RepositoryTitle");
            foreach (XElement database in server.Elements("Database").Where(d => granted.Contains((string)d.Attribute("Id"))))
                repositories.Rows.Add((string)database.Attribute("Title"));
            StringWriter text = new StringWriter();
            response.WriteXml(text, XmlWriteMode.WriteSchema);
            XMLResponse = text.ToString();
            return 0;
        }
    }
}
