using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace AltaLix
{
    /// <summary>
    /// A document or folder node of a database. Callers reach it through Item; UploadPage casts
    /// one to IItem to set its title. Field values are parameterised properties, so they are
    /// called as get_Field and set_Field.
    /// </summary>
    public interface IItem
    {
        string Title { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
        int ID { get; }
        bool IsFolder { get; }
        bool IsRoot { get; }
        bool HasChildren { get; }
        bool IsBuilt { get; }
        /// <summary>Path of the stored file of a document.</summary>
        string Path { [return: MarshalAs(UnmanagedType.BStr)] get; }
        DateTime Date { get; }
        int Size { get; }
        Database Database { [return: MarshalAs(UnmanagedType.Interface)] get; }
        SecurityGroups SecurityGroups { [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>The node at Position relative to this one, or null when there is none.</summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        Item Navigate([In] AuPosEnum Position);

        /// <summary>Imports the file at FilePath as a new document at Position.</summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        Item CreateItem([In] AuPosEnum Position, [In, MarshalAs(UnmanagedType.BStr)] string FilePath);

        [return: MarshalAs(UnmanagedType.Interface)]
        Item CreateFolder([In] AuPosEnum Position);

        /// <summary>Moves this node to Position relative to Target.</summary>
        void Move([In, MarshalAs(UnmanagedType.Interface)] Item Target, [In] AuPosEnum Position);

        void Delete();

        void Refresh();

        /// <summary>Writes the stored file of the document to Path.</summary>
        void Retrieve([In, MarshalAs(UnmanagedType.BStr)] string Path, [In] bool Overwrite);

        [return: MarshalAs(UnmanagedType.Struct)]
        object get_Field([In, MarshalAs(UnmanagedType.Struct)] object Name);

        void set_Field([In, MarshalAs(UnmanagedType.Struct)] object Name, [In, MarshalAs(UnmanagedType.Struct)] object Value);
    }

    public interface Item : IItem
    {
    }

    /// <summary>The items of one search result; foreach reaches each Item.</summary>
    public interface Items : IEnumerable
    {
    }

    /// <summary>One result set of a query; result sets are numbered from 1.</summary>
    public interface Result
    {
        Items Items { [return: MarshalAs(UnmanagedType.Interface)] get; }
        int Count { get; }
    }

    /// <summary>A profile field of a database. LookupTable is the table's name, empty when the field has none.</summary>
    public interface Field
    {
        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
        AuFieldTypeEnum FieldType { get; }
        AuDataTypeEnum DataType { get; }
        string IndexingMethod { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
        string LookupTable { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
    }

    /// <summary>A lookup table: Table holds its values as an array of strings.</summary>
    public interface LookupTable
    {
        object Table { [return: MarshalAs(UnmanagedType.Struct)] get; }
        bool Strict { get; }
    }

    public interface SecurityGroup
    {
        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; }
        string Password { [param: MarshalAs(UnmanagedType.BStr)] set; }
    }

    public interface IPlugIn
    {
    }

    public interface IPlugInHost
    {
    }

    public interface IItemCopier
    {
    }
}
