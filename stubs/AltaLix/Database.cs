// Stand-in for the archive engine's databases. A database is one XML file at its path: its title,
// indexing methods, fields, lookup tables and the tree of folders and documents with their field
// values; each document's file is kept in the folder <database>.files/<id>/ beside it.
// An "alchemy://host[:port]/path" path is resolved inside the stand-in Alchemy Server's folder,
// which the environment variable ALCHEMY_SERVER names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace AltaLix.StandIn
{
    public class EngineDatabases : Databases
    {
        private readonly AdvApplicationClass application;
        private readonly List<EngineDatabase> open = new List<EngineDatabase>();

        public EngineDatabases(AdvApplicationClass application)
        {
            this.application = application;
        }

        /// <summary>The file of a database path.</summary>
        public static string Resolve(string path)
        {
            if (!path.StartsWith("alchemy://", StringComparison.OrdinalIgnoreCase))
                return System.IO.Path.GetFullPath(path.Replace('\\', '/'));
            string rest = path.Substring(10);
            int slash = rest.IndexOf('/');
            string host = rest.Substring(0, slash < 0 ? rest.Length : slash).Split(':')[0];
            if (host != "localhost" && !Dns.GetHostAddresses(host).Any(IPAddress.IsLoopback) && !host.Equals(Dns.GetHostName(), StringComparison.OrdinalIgnoreCase))
                throw new IOException("Alchemy Server " + host + " cannot be reached.");
            string server = Environment.GetEnvironmentVariable("ALCHEMY_SERVER");
            if (string.IsNullOrEmpty(server))
                throw new IOException("No Alchemy Server is set up: ALCHEMY_SERVER is not set.");
            return System.IO.Path.GetFullPath(System.IO.Path.Combine(server, rest.Substring(slash + 1).Replace('\\', '/')));
        }

        private EngineDatabase Find(string path)
        {
            return FindFile(Resolve(path));
        }

        private EngineDatabase FindFile(string file)
        {
            lock (open)
                return open.FirstOrDefault(db => string.Equals(db.File, file, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator GetEnumerator()
        {
            lock (open)
                return open.ToList().GetEnumerator();
        }

        /// <summary>Opens the database, or returns it when it is open already.</summary>
        public Database Add(string Path)
        {
            string file = Resolve(Path);
            EngineDatabase db = FindFile(file);
            if (db != null)
                return db;
            db = new EngineDatabase(application, Path, file);
            lock (open)
                open.Add(db);
            return db;
        }

        public void Remove(string Path)
        {
            EngineDatabase db = Find(Path);
            if (db == null)
                throw new ArgumentException("Database " + Path + " is not open.");
            lock (open)
                open.Remove(db);
        }

        public int Count { get { lock (open) return open.Count; } }

        /// <summary>By path, or by position from 1; null when it is not open.</summary>
        public Database this[object Index]
        {
            get
            {
                if (Index is string)
                    return Find((string)Index);
                lock (open)
                    return open[Convert.ToInt32(Index) - 1];
            }
        }
    }

    public class EngineDatabase : Database
    {
        internal readonly object Sync = new object();
        private readonly AdvApplicationClass application;
        private readonly string path;
        private DateTime loadedWriteTime;
        private string title;
        private string password;
        private int lastBuiltId;
        private int nextId;
        private List<string> indexingMethods;
        internal List<EngineField> FieldList;
        private List<EngineLookupTable> lookupTables;
        private EngineItem root;

        public EngineDatabase(AdvApplicationClass application, string path, string file)
        {
            this.application = application;
            this.path = path;
            File = file;
            Load();
        }

        public string File { get; private set; }

        /// <summary>The folder that holds the documents' files.</summary>
        internal string StoreFolder { get { return System.IO.Path.ChangeExtension(File, ".files"); } }

        internal AdvApplicationClass Application { get { return application; } }

        public static void Create(string file, string title, string password)
        {
            if (System.IO.File.Exists(file))
                throw new IOException("Database " + file + " exists already.");
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
            new XDocument(new XElement("Database", new XAttribute("Title", title), new XAttribute("Password", password),
                new XElement("Field", new XAttribute("Name", "Title"), new XAttribute("FieldType", "auFieldTitle"), new XAttribute("DataType", "auDataText")))).Save(file);
        }

        private void Load()
        {
            if (!System.IO.File.Exists(File))
                throw new FileNotFoundException("Database " + path + " does not exist.", File);
            loadedWriteTime = System.IO.File.GetLastWriteTimeUtc(File);
            XElement xml = XDocument.Load(File).Root;
            title = (string)xml.Attribute("Title") ?? "";
            password = (string)xml.Attribute("Password") ?? "";
            lastBuiltId = (int?)xml.Attribute("LastBuiltID") ?? 0;
            indexingMethods = xml.Elements("IndexingMethod").Select(m => (string)m.Attribute("Name")).ToList();
            FieldList = xml.Elements("Field").Select(f => new EngineField(this, f)).ToList();
            lookupTables = xml.Elements("LookupTable").Select(t => new EngineLookupTable((string)t.Attribute("Name"), (bool?)t.Attribute("Strict") ?? false, t.Elements("Value").Select(v => v.Value).ToArray())).ToList();
            root = new EngineItem(this, null, xml, true);
            nextId = Math.Max((int?)xml.Attribute("NextID") ?? 1, root.Descendants().Select(i => i.ID + 1).DefaultIfEmpty(1).Max());
        }

        /// <summary>Writes the database to its file; every change is written at once.</summary>
        internal void Save()
        {
            XElement xml = new XElement("Database",
                new XAttribute("Title", title), new XAttribute("Password", password),
                new XAttribute("LastBuiltID", lastBuiltId), new XAttribute("NextID", nextId),
                indexingMethods.Select(m => new XElement("IndexingMethod", new XAttribute("Name", m))),
                FieldList.Select(f => f.ToXml()),
                lookupTables.Select(t => t.ToXml()));
            foreach (EngineItem child in root.Children)
                xml.Add(child.ToXml());
            string temp = File + ".tmp";
            xml.Save(temp);
            System.IO.File.Copy(temp, File, true);
            System.IO.File.Delete(temp);
            loadedWriteTime = System.IO.File.GetLastWriteTimeUtc(File);
        }

        /// <summary>Every change goes through here: it needs an engine that may write.</summary>
        internal void Change(Action change)
        {
            if (!application.CanWrite)
                throw new UnauthorizedAccessException("The archive engine was opened read-only.");
            lock (Sync)
            {
                change();
                Save();
            }
        }

        internal int NewId()
        {
            return nextId++;
        }

        internal EngineField FindField(string name)
        {
            return FieldList.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        internal bool SearchUnbuilt { get { return application.GetOptionsString("Search", "SearchUnbuilt", "0") == "1"; } }

        internal LookupTable GetLookupTable(string name, bool mustExist)
        {
            EngineLookupTable table = lookupTables.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
            if (table == null && mustExist)
                throw new ArgumentException("Lookup table " + name + " does not exist.");
            return table ?? new EngineLookupTable(name, false, new string[0]);
        }

        /// <summary>Marks every document added since the last build as built; false when there was none.</summary>
        internal bool Build()
        {
            bool built = false;
            Change(() =>
            {
                built = UnbuiltDocCount > 0;
                lastBuiltId = LastUnbuiltID;
            });
            return built;
        }

        public void Login(string SecurityGroup = "", string GroupPassword = "", string DatabasePassword = "")
        {
            if (DatabasePassword != password)
                throw new UnauthorizedAccessException("Wrong database password.");
        }

        public void Logout()
        {
        }

        public Item GetItemByID(int ID)
        {
            lock (Sync)
                return ID == 0 ? root : root.Descendants().FirstOrDefault(i => i.ID == ID);
        }

        /// <summary>Reads the file again when another process has changed it.</summary>
        public void Refresh()
        {
            lock (Sync)
            {
                if (System.IO.File.GetLastWriteTimeUtc(File) != loadedWriteTime)
                    Load();
            }
        }

        public string Title
        {
            get { return title; }
            set { Change(() => title = value); }
        }

        public string Path { get { return path; } }

        public string Password { set { Change(() => password = value); } }

        public bool CanWrite { get { return application.CanWrite; } }

        public bool HasPassword { get { return password.Length > 0; } }

        public bool HasSecurityGroups { get { return false; } }

        public bool Encrypted { get { return false; } }

        public int LastBuiltID { get { return lastBuiltId; } }

        public int LastUnbuiltID { get { lock (Sync) return root.Descendants().Select(i => i.ID).DefaultIfEmpty(0).Max(); } }

        public int UnbuiltDocCount { get { lock (Sync) return root.Descendants().Count(i => !i.IsFolder && i.ID > lastBuiltId); } }

        public int BuiltDocCount { get { lock (Sync) return root.Descendants().Count(i => !i.IsFolder && i.ID <= lastBuiltId); } }

        public double BuiltDocSize { get { lock (Sync) return root.Descendants().Where(i => !i.IsFolder && i.ID <= lastBuiltId).Sum(i => (double)i.Size); } }

        public double UnbuiltDocSize { get { lock (Sync) return root.Descendants().Where(i => !i.IsFolder && i.ID > lastBuiltId).Sum(i => (double)i.Size); } }

        public Fields Fields { get { return new EngineFields(this); } }

        public Item Root { get { return root; } }

        public object IndexingMethods { get { return indexingMethods.ToArray(); } }

        public object LookupTables { get { return lookupTables.Select(t => t.Name).ToArray(); } }

        // What the stand-in does not keep: storage tuning, security groups, transactions and purges.
        public int BufferSize { get { throw Unsupported(); } set { throw Unsupported(); } }
        public bool CopyToContainers { get { throw Unsupported(); } set { throw Unsupported(); } }
        public bool CompressData { get { throw Unsupported(); } set { throw Unsupported(); } }
        public bool DisableRetrieve { get { throw Unsupported(); } set { throw Unsupported(); } }
        public bool DisablePrint { get { throw Unsupported(); } set { throw Unsupported(); } }
        public bool ForceAnnotation { get { throw Unsupported(); } set { throw Unsupported(); } }
        public int TracksWritten { get { throw Unsupported(); } }
        public SecurityGroups SecurityGroups { get { throw Unsupported(); } }
        public Item GetItemByPath(string Path) { throw Unsupported(); }
        public Item GetItemByTitlePath(string TitlePath, Item Parent = null) { throw Unsupported(); }
        public Item CreateFolder(string TitlePath, Item Parent = null, bool FirstChild = false) { throw Unsupported(); }
        public void ClearIndex() { throw Unsupported(); }
        public void ClearBuild() { throw Unsupported(); }
        public void ClearDocuments() { throw Unsupported(); }
        public void ClearFolders() { throw Unsupported(); }
        public void DeleteDatabase() { throw Unsupported(); }
        public void PurgeBuiltImages(out int FilesPurged, out double BytesFreed) { throw Unsupported(); }
        public void PurgeBuiltFiles(out int FilesPurged, out double BytesFreed) { throw Unsupported(); }
        public void BeginTransaction(bool Retry = true) { throw Unsupported(); }
        public void CommitTransaction() { throw Unsupported(); }
        public void AbortTransaction() { throw Unsupported(); }

        private static NotSupportedException Unsupported()
        {
            return new NotSupportedException("The archive engine stand-in does not do this.");
        }
    }

    public class EngineField : Field
    {
        private readonly EngineDatabase db;
        private string name;
        private string indexingMethod;
        private string lookupTable;

        public EngineField(EngineDatabase db, string name, AuFieldTypeEnum fieldType, AuDataTypeEnum dataType)
        {
            this.db = db;
            this.name = name;
            FieldType = fieldType;
            DataType = dataType;
            indexingMethod = "";
            lookupTable = "";
        }

        public EngineField(EngineDatabase db, XElement xml)
            : this(db, (string)xml.Attribute("Name"),
                  (AuFieldTypeEnum)Enum.Parse(typeof(AuFieldTypeEnum), (string)xml.Attribute("FieldType") ?? "auFieldUserDefined"),
                  (AuDataTypeEnum)Enum.Parse(typeof(AuDataTypeEnum), (string)xml.Attribute("DataType") ?? "auDataText"))
        {
            indexingMethod = (string)xml.Attribute("IndexingMethod") ?? "";
            lookupTable = (string)xml.Attribute("LookupTable") ?? "";
        }

        internal XElement ToXml()
        {
            return new XElement("Field", new XAttribute("Name", name), new XAttribute("FieldType", FieldType), new XAttribute("DataType", DataType),
                new XAttribute("IndexingMethod", indexingMethod), new XAttribute("LookupTable", lookupTable));
        }

        public string Name
        {
            get { return name; }
            set { db.Change(() => name = value); }
        }

        public AuFieldTypeEnum FieldType { get; private set; }

        public AuDataTypeEnum DataType { get; private set; }

        /// <summary>One of the database's indexing methods; empty when the field is not indexed.</summary>
        public string IndexingMethod
        {
            get { return indexingMethod; }
            set
            {
                string method = value ?? "";
                if (method.Length > 0 && !((string[])db.IndexingMethods).Contains(method, StringComparer.OrdinalIgnoreCase))
                    throw new ArgumentException("Unknown indexing method " + method + ".");
                db.Change(() => indexingMethod = method);
            }
        }

        public string LookupTable
        {
            get { return lookupTable; }
            set { db.Change(() => lookupTable = value ?? ""); }
        }

        /// <summary>Converts a value to this field's type; null, "" and "\0\0" clear it.</summary>
        internal object Convert(object value)
        {
            if (value == null || value as string == "" || value as string == "\0\0")
                return null;
            switch (DataType)
            {
                case AuDataTypeEnum.auDataInteger: return System.Convert.ToInt32(value, CultureInfo.CurrentCulture);
                case AuDataTypeEnum.auDataFloat: return System.Convert.ToDouble(value, CultureInfo.CurrentCulture);
                case AuDataTypeEnum.auDataDate: return System.Convert.ToDateTime(value, CultureInfo.CurrentCulture).Date;
                case AuDataTypeEnum.auDataTimestamp: return System.Convert.ToDateTime(value, CultureInfo.CurrentCulture);
                default: return value.ToString();
            }
        }

        internal object Parse(string stored)
        {
            switch (DataType)
            {
                case AuDataTypeEnum.auDataInteger: return int.Parse(stored, CultureInfo.InvariantCulture);
                case AuDataTypeEnum.auDataFloat: return double.Parse(stored, CultureInfo.InvariantCulture);
                case AuDataTypeEnum.auDataDate:
                case AuDataTypeEnum.auDataTimestamp: return DateTime.Parse(stored, CultureInfo.InvariantCulture);
                default: return stored;
            }
        }

        internal static string Format(object value)
        {
            if (value is DateTime)
                return ((DateTime)value).ToString("s", CultureInfo.InvariantCulture);
            if (value is double)
                return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    public class EngineFields : Fields
    {
        private readonly EngineDatabase db;

        public EngineFields(EngineDatabase db)
        {
            this.db = db;
        }

        public IEnumerator GetEnumerator()
        {
            return db.FieldList.ToList().GetEnumerator();
        }

        /// <summary>Adds a user-defined field.</summary>
        public Field Add(string Name, AuDataTypeEnum __MIDL_0143 = AuDataTypeEnum.auDataText)
        {
            if (db.FindField(Name) != null)
                throw new ArgumentException("Field " + Name + " exists already.");
            EngineField field = new EngineField(db, Name, AuFieldTypeEnum.auFieldUserDefined, __MIDL_0143);
            db.Change(() => db.FieldList.Add(field));
            return field;
        }

        public void Remove(string Name)
        {
            EngineField field = (EngineField)this[Name];
            db.Change(() => db.FieldList.Remove(field));
        }

        public int Count { get { return db.FieldList.Count; } }

        /// <summary>By name, or by position from 1.</summary>
        public Field this[object Index]
        {
            get
            {
                Field field = Index is string ? db.FindField((string)Index) : db.FieldList[System.Convert.ToInt32(Index) - 1];
                if (field == null)
                    throw new ArgumentException("Field " + Index + " does not exist.");
                return field;
            }
        }
    }

    public class EngineLookupTable : LookupTable
    {
        private readonly string[] values;

        public EngineLookupTable(string name, bool strict, string[] values)
        {
            Name = name;
            Strict = strict;
            this.values = values;
        }

        public string Name { get; private set; }

        public bool Strict { get; private set; }

        public object Table { get { return values.ToArray(); } }

        internal XElement ToXml()
        {
            return new XElement("LookupTable", new XAttribute("Name", Name), new XAttribute("Strict", Strict), values.Select(v => new XElement("Value", v)));
        }
    }

    public class EngineBuilder : Builder
    {
        private readonly EngineDatabase db;

        public EngineBuilder(EngineDatabase db)
        {
            this.db = db;
        }

        /// <summary>Builds what is unbuilt; false when nothing was.</summary>
        public bool Build(Progress __MIDL_0122 = null)
        {
            return db.Build();
        }

        // Data grabbing and streamed records are not on any job's path.
        public bool DataGrab(string DatFile, string DefFile, string Folder = "", Progress __MIDL_0123 = null) { throw new NotSupportedException(); }
        public void BeginStreamData(Progress __MIDL_0124 = null) { throw new NotSupportedException(); }
        public Item BeginRecord(Item Parent = null, AuPosEnum Position = AuPosEnum.auPosFirstChild, string Path = "") { throw new NotSupportedException(); }
        public void AppendData(object Data, int Bytes = 0) { throw new NotSupportedException(); }
        public void EndRecord(int Percent = 0) { throw new NotSupportedException(); }
        public void UpdateIndex(Progress __MIDL_0126 = null) { throw new NotSupportedException(); }
        public void EndStreamData() { throw new NotSupportedException(); }
    }
}
