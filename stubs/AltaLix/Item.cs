// Stand-in for the archive engine's items: the folders and documents of a database, one object per
// item for as long as the database is open, so that references to the same item compare equal.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace AltaLix.StandIn
{
    public class EngineItem : Item
    {
        private readonly EngineDatabase db;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly bool isRoot;
        private string title;
        private string file;
        internal EngineItem Parent;
        internal readonly List<EngineItem> Children = new List<EngineItem>();

        private EngineItem(EngineDatabase db, EngineItem parent, int id, bool isFolder)
        {
            this.db = db;
            Parent = parent;
            ID = id;
            IsFolder = isFolder;
            title = "";
            file = "";
            Date = WholeSeconds(DateTime.Now);
        }

        /// <summary>Reads an item and its children; the database element itself is the root.</summary>
        internal EngineItem(EngineDatabase db, EngineItem parent, XElement xml, bool isRoot)
            : this(db, parent, isRoot ? 0 : (int)xml.Attribute("ID"), isRoot || ((bool?)xml.Attribute("Folder") ?? false))
        {
            this.isRoot = isRoot;
            if (!isRoot)
            {
                title = (string)xml.Attribute("Title") ?? "";
                file = (string)xml.Attribute("File") ?? "";
                Date = DateTime.Parse((string)xml.Attribute("Date"), CultureInfo.InvariantCulture);
                Size = (int?)xml.Attribute("Size") ?? 0;
                foreach (XElement value in xml.Elements("Value"))
                {
                    EngineField field = db.FindField((string)value.Attribute("Field"));
                    if (field != null)
                        values[field.Name] = field.Parse(value.Value);
                }
            }
            foreach (XElement child in xml.Elements("Item"))
                Children.Add(new EngineItem(db, this, child, false));
        }

        /// <summary>Dates are kept to the second, as the database file keeps them.</summary>
        private static DateTime WholeSeconds(DateTime time)
        {
            return new DateTime(time.Ticks - time.Ticks % TimeSpan.TicksPerSecond, time.Kind);
        }

        internal XElement ToXml()
        {
            XElement xml = new XElement("Item", new XAttribute("ID", ID), new XAttribute("Title", title), new XAttribute("Date", EngineField.Format(Date)));
            if (IsFolder)
                xml.Add(new XAttribute("Folder", true));
            else
                xml.Add(new XAttribute("File", file), new XAttribute("Size", Size));
            foreach (KeyValuePair<string, object> value in values)
                xml.Add(new XElement("Value", new XAttribute("Field", value.Key), EngineField.Format(value.Value)));
            foreach (EngineItem child in Children)
                xml.Add(child.ToXml());
            return xml;
        }

        internal IEnumerable<EngineItem> Descendants()
        {
            foreach (EngineItem child in Children)
            {
                yield return child;
                foreach (EngineItem grandChild in child.Descendants())
                    yield return grandChild;
            }
        }

        public int ID { get; private set; }
        public bool IsFolder { get; private set; }
        public bool IsRoot { get { return isRoot; } }
        public bool HasChildren { get { return Children.Count > 0; } }
        public bool IsBuilt { get { return ID <= db.LastBuiltID; } }
        public DateTime Date { get; private set; }
        public int Size { get; private set; }
        public Database Database { get { return db; } }

        public string Title
        {
            get { return title; }
            set { db.Change(() => title = value ?? ""); }
        }

        /// <summary>The stored file of a document; empty for a folder.</summary>
        public string Path
        {
            get { return file.Length == 0 ? "" : System.IO.Path.Combine(db.StoreFolder, ID.ToString(CultureInfo.InvariantCulture), file); }
        }

        /// <summary>The value of a field: profile values as stored ("" when empty), other fields from the item.</summary>
        public object get_Field(object Name)
        {
            EngineField field = db.FindField(Name.ToString());
            if (field == null)
                throw new ArgumentException("Field " + Name + " does not exist.");
            switch (field.FieldType)
            {
                case AuFieldTypeEnum.auFieldTitle: return title;
                case AuFieldTypeEnum.auFieldID: return ID;
                case AuFieldTypeEnum.auFieldFileName: return file;
                case AuFieldTypeEnum.auFieldFormat: return System.IO.Path.GetExtension(file).TrimStart('.');
                case AuFieldTypeEnum.auFieldFileSize: return Size;
                case AuFieldTypeEnum.auFieldFileDate:
                case AuFieldTypeEnum.auFieldFiled: return Date;
                case AuFieldTypeEnum.auFieldFolder: return Parent == null ? "" : Parent.title;
                case AuFieldTypeEnum.auFieldUserDefined:
                    object value;
                    return values.TryGetValue(field.Name, out value) ? value : "";
                default: return "";
            }
        }

        /// <summary>Writes a profile value, converted to the field's type; null, "" and "\0\0" clear it.</summary>
        public void set_Field(object Name, object Value)
        {
            EngineField field = db.FindField(Name.ToString());
            if (field == null)
                throw new ArgumentException("Field " + Name + " does not exist.");
            if (field.FieldType == AuFieldTypeEnum.auFieldTitle)
            {
                Title = Value == null ? "" : Value.ToString();
                return;
            }
            if (field.FieldType != AuFieldTypeEnum.auFieldUserDefined)
                throw new ArgumentException("Field " + Name + " cannot be written.");
            object converted = field.Convert(Value);
            db.Change(() =>
            {
                if (converted == null)
                    values.Remove(field.Name);
                else
                    values[field.Name] = converted;
            });
        }

        public Item Navigate(AuPosEnum Position)
        {
            lock (db.Sync)
            {
                List<EngineItem> siblings = Parent == null ? null : Parent.Children;
                int index = siblings == null ? -1 : siblings.IndexOf(this);
                switch (Position)
                {
                    case AuPosEnum.auPosSelf: return this;
                    case AuPosEnum.auPosRoot: return db.Root;
                    case AuPosEnum.auPosParent: return Parent;
                    case AuPosEnum.auPosFirstChild: return Children.FirstOrDefault();
                    case AuPosEnum.auPosLastChild: return Children.LastOrDefault();
                    case AuPosEnum.auPosPrevSibling: return index > 0 ? siblings[index - 1] : null;
                    case AuPosEnum.auPosNextSibling: return siblings != null && index + 1 < siblings.Count ? siblings[index + 1] : null;
                    default: throw new ArgumentException("Unknown position " + Position + ".");
                }
            }
        }

        /// <summary>Puts a new item at Position relative to this one.</summary>
        private void Place(EngineItem item, AuPosEnum Position)
        {
            switch (Position)
            {
                case AuPosEnum.auPosFirstChild:
                    item.Parent = this;
                    Children.Insert(0, item);
                    break;
                case AuPosEnum.auPosLastChild:
                    item.Parent = this;
                    Children.Add(item);
                    break;
                case AuPosEnum.auPosPrevSibling:
                case AuPosEnum.auPosNextSibling:
                    if (Parent == null)
                        throw new InvalidOperationException("The root has no siblings.");
                    item.Parent = Parent;
                    Parent.Children.Insert(Parent.Children.IndexOf(this) + (Position == AuPosEnum.auPosNextSibling ? 1 : 0), item);
                    break;
                default:
                    throw new ArgumentException("An item cannot be put at " + Position + ".");
            }
        }

        /// <summary>Imports the file as a new document, titled with the file's name without its extension.</summary>
        public Item CreateItem(AuPosEnum Position, string FilePath)
        {
            FileInfo source = new FileInfo(FilePath);
            if (!source.Exists)
                throw new FileNotFoundException("File " + FilePath + " does not exist.", FilePath);
            EngineItem item = null;
            db.Change(() =>
            {
                item = new EngineItem(db, null, db.NewId(), false);
                item.file = source.Name;
                item.title = System.IO.Path.GetFileNameWithoutExtension(source.Name);
                item.Date = WholeSeconds(source.LastWriteTime);
                item.Size = (int)source.Length;
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(item.Path));
                File.Copy(source.FullName, item.Path, true);
                Place(item, Position);
            });
            return item;
        }

        public Item CreateFolder(AuPosEnum Position)
        {
            EngineItem folder = null;
            db.Change(() =>
            {
                folder = new EngineItem(db, null, db.NewId(), true);
                Place(folder, Position);
            });
            return folder;
        }

        /// <summary>Moves this item, with its children, to Position relative to Target.</summary>
        public void Move(Item Target, AuPosEnum Position)
        {
            EngineItem target = (EngineItem)Target;
            for (EngineItem up = target; up != null; up = up.Parent)
            {
                if (up == this)
                    throw new InvalidOperationException("An item cannot be moved into itself.");
            }
            db.Change(() =>
            {
                Parent.Children.Remove(this);
                target.Place(this, Position);
            });
        }

        /// <summary>Deletes this item, its children and their stored files.</summary>
        public void Delete()
        {
            if (isRoot)
                throw new InvalidOperationException("The root cannot be deleted.");
            db.Change(() =>
            {
                Parent.Children.Remove(this);
                foreach (EngineItem item in new[] { this }.Concat(Descendants()))
                {
                    string folder = System.IO.Path.Combine(db.StoreFolder, item.ID.ToString(CultureInfo.InvariantCulture));
                    if (Directory.Exists(folder))
                        Directory.Delete(folder, true);
                }
            });
        }

        public void Refresh()
        {
            db.Refresh();
        }

        /// <summary>Writes the document's stored file to Path, with the document's date.</summary>
        public void Retrieve(string Path, bool Overwrite)
        {
            if (IsFolder)
                throw new InvalidOperationException("A folder has no file.");
            string target = Path.Replace('\\', '/');
            File.Copy(this.Path, target, Overwrite);
            File.SetLastWriteTime(target, Date);
        }

        public SecurityGroups SecurityGroups { get { throw new NotSupportedException("The archive engine stand-in keeps no security groups."); } }
    }
}
