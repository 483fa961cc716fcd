// Stand-in for the archive engine's application object, a Windows COM server these machines
// lack. Same namespace and signatures as the interop's AdvApplicationClass for the members the
// project calls; the databases, items and queries behind it are in the AltaLix.StandIn classes.
using System;
using System.Collections.Generic;
using System.IO;
using AltaLix.StandIn;

namespace AltaLix
{
    public class AdvApplicationClass
    {
        private readonly Dictionary<string, string> options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly EngineDatabases databases;
        private bool? canWrite;

        public AdvApplicationClass()
        {
            databases = new EngineDatabases(this);
        }

        /// <summary>As the client sets it; otherwise an index station or mail store client may write.</summary>
        public virtual bool CanWrite
        {
            get
            {
                string client = GetOptionsString("License", "Client", "");
                return canWrite ?? (client == "IdxStation" || client == "Mail");
            }
            set { canWrite = value; }
        }

        public virtual bool Silent { get; set; }

        public virtual Databases Databases { get { return databases; } }

        public virtual Database CurrentDatabase { get; set; }

        public virtual string ProductVersion { get { return "Archive engine stand-in " + typeof(AdvApplicationClass).Assembly.GetName().Version; } }

        public virtual string GetOptionsString(string Section, string Entry, string Default = "")
        {
            string value;
            return options.TryGetValue(Section + "\n" + Entry, out value) ? value : Default;
        }

        public virtual void PutOptionsString(string Section, string Entry, string Value)
        {
            options[Section + "\n" + Entry] = Value;
        }

        /// <summary>
        /// Reads an options file of [Section] and Entry=Value lines. "" names this machine's options
        /// file, AlchemyOptions.ini in the ALCHEMY_SERVER folder, when there is one. The databases
        /// its [Databases] section lists are the ones available here: they are opened.
        /// </summary>
        public virtual void LoadOptionsFile(string Path = "")
        {
            if (Path.Length == 0)
            {
                Path = System.IO.Path.Combine(Environment.GetEnvironmentVariable("ALCHEMY_SERVER") ?? "", "AlchemyOptions.ini");
                if (!File.Exists(Path))
                    return;
            }
            string section = "";
            foreach (string line in File.ReadAllLines(Path))
            {
                string text = line.Trim();
                int equals = text.IndexOf('=');
                if (text.StartsWith("[") && text.EndsWith("]"))
                    section = text.Substring(1, text.Length - 2);
                else if (equals > 0 && section == "Databases")
                    databases.Add(text.Substring(equals + 1).Trim());
                else if (equals > 0)
                    PutOptionsString(section, text.Substring(0, equals).Trim(), text.Substring(equals + 1).Trim());
            }
        }

        public virtual Query NewQuery()
        {
            return new EngineQuery(this);
        }

        public virtual Builder NewBuilder(Database __MIDL_0057)
        {
            return new EngineBuilder((EngineDatabase)__MIDL_0057);
        }

        /// <summary>A progress window needs a desktop, which the stand-in has not.</summary>
        public virtual Progress NewProgress(int hWndOwner = 0)
        {
            throw new NotSupportedException("The archive engine stand-in shows no progress window.");
        }

        public virtual LookupTable NewLookupTable(Database pDb, string Name, bool bMustExist = false)
        {
            return ((EngineDatabase)pDb).GetLookupTable(Name, bMustExist);
        }

        public virtual Database CreateDatabase(string Path, string Title = "", string Password = "", bool Encrypt = false, string ClonePath = "", string CloneSecurityGroup = "", string CloneGroupPassword = "", bool CloneFolderStructure = true)
        {
            EngineDatabase.Create(EngineDatabases.Resolve(Path), Title, Password);
            return databases.Add(Path);
        }
    }
}
