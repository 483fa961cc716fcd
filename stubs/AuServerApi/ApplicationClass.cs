// Stand-in for the Alchemy Server API, a server these machines lack. It answers from the
// description of a stand-in Alchemy Server, AlchemyServer.xml in the folder that the environment
// variable ALCHEMY_SERVER names (stubs/AlchemyServer): its databases, its roles with their users
// and databases, and its licence counts. Only this machine can be connected to.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace AuServerApi
{
    public enum AuAlchemyProduct
    {
        auProductSearch = 0,
        auProductBuild = 1,
        auProductIndexStation = 2,
        auProductMailStore = 3
    }

    public class ApplicationClass
    {
        private XDocument description;
        private string descriptionPath;
        private int servicePort;

        /// <summary>Connects to the server at that port; host "0.0.0.0" disconnects.</summary>
        public void Connect(string Server, int Port, int Reserved1, int Reserved2)
        {
            if (Server == "0.0.0.0")
            {
                description = null;
                return;
            }
            string folder = Environment.GetEnvironmentVariable("ALCHEMY_SERVER");
            if (string.IsNullOrEmpty(folder))
                throw new InvalidOperationException("No Alchemy Server is set up: ALCHEMY_SERVER is not set.");
            descriptionPath = Path.Combine(folder, "AlchemyServer.xml");
            XDocument server = XDocument.Load(descriptionPath);
            int port = (int)server.Root.Attribute("Port");
            servicePort = (int)server.Root.Attribute("ServicePort");
            if (!IsThisMachine(Server))
                throw new InvalidOperationException("Unable to connect to Alchemy Server " + Server + ".");
            if (Port != port && Port != servicePort)
                throw new InvalidOperationException("Alchemy Server " + Server + " does not answer at port " + Port + ".");
            description = server;
        }

        private static bool IsThisMachine(string server)
        {
            string host = server.Trim().ToLowerInvariant();
            return host == "localhost" || host == Environment.MachineName.ToLowerInvariant() || host == Dns.GetHostName().ToLowerInvariant()
                || Dns.GetHostAddresses(host).Any(IPAddress.IsLoopback);
        }

        private XElement Root
        {
            get
            {
                if (description == null)
                    throw new InvalidOperationException("Not connected to an Alchemy Server.");
                return description.Root;
            }
        }

        private XElement Role(string role)
        {
            XElement element = Root.Elements("Role").FirstOrDefault(r => (string)r.Attribute("Name") == role);
            if (element == null)
                throw new ArgumentException("Unknown role " + role + ".");
            return element;
        }

        private XElement Database(int id)
        {
            XElement element = Root.Elements("Database").FirstOrDefault(d => (int)d.Attribute("Id") == id);
            if (element == null)
                throw new ArgumentException("Unknown database " + id + ".");
            return element;
        }

        public int ServicePort { get { return description == null ? 0 : servicePort; } }

        public bool CanConnect { get { return description != null; } }

        public bool Security { get { return (bool?)Root.Attribute("Security") ?? false; } }

        /// <summary>The ids of the server's databases.</summary>
        public object DatabaseList { get { return Root.Elements("Database").Select(d => (int)d.Attribute("Id")).ToArray(); } }

        /// <summary>The database's path, relative to the server's folder.</summary>
        public string get_DatabaseName(int Id)
        {
            return (string)Database(Id).Attribute("Name");
        }

        public string get_DatabaseTitle(int Id)
        {
            return (string)Database(Id).Attribute("Title");
        }

        public int get_LicenseCount(AuAlchemyProduct Product, int Reserved1, int Reserved2)
        {
            XElement license = Root.Elements("License").FirstOrDefault(l => (string)l.Attribute("Product") == Product.ToString());
            return license == null ? 0 : (int)license.Attribute("Count");
        }

        public object Roles { get { return Root.Elements("Role").Select(r => (string)r.Attribute("Name")).ToArray(); } }

        public object get_RoleUsers(string Role)
        {
            return this.Role(Role).Elements("User").Select(u => u.Value).ToArray();
        }

        /// <summary>The ids of the databases the role grants.</summary>
        public object get_RoleDbAcls(string Role)
        {
            return ((string)this.Role(Role).Attribute("Databases") ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
        }

        public void AddRoleUser(string Role, string User)
        {
            XElement role = this.Role(Role);
            if (!role.Elements("User").Any(u => u.Value == User))
            {
                role.Add(new XElement("User", User));
                description.Save(descriptionPath);
            }
        }

        public void DeleteRoleUser(string Role, string User)
        {
            this.Role(Role).Elements("User").Where(u => u.Value == User).Remove();
            description.Save(descriptionPath);
        }
    }
}
