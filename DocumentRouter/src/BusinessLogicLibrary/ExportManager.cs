/*
 * Copies one stored document into a configured export folder and writes its field values to an XML
 * file beside it. ExportDocumentWithMetadata reads the export location, fetches the item through
 * the session's client, and builds a path from the database title, the item ID and the item's
 * title or filename field. It retrieves the document to that path and collects name/value pairs
 * into an stFile. SaveMetadataFile then writes that stFile to the same path with ".xml" appended.
 * Every failure returns false, with a message in the ref error string.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Xml;

namespace BusinessLogicLibrary
{
	public struct stFile
	{
		public int nItemID;
		public string sDatabase;
		public string sDBFolder;
		public string sFilename;
		public stField[] aFields;
	}

	public struct stField
	{
		public string sName;
		public string sValue;
	}

	public class ExportManager
	{
		public string Error { get { return sError; } }
		/// <summary>
		/// The field is static, so Error returns the same text for every instance.
		/// </summary>
		private static string sError = "";

		public ExportManager()
		{
		}

		/// <summary>
		/// Download a document with all its metadata
		/// </summary>
		static public bool ExportDocumentWithMetadata(System.Web.UI.Page page, string sAuDbPath, int nItemID, ref string sError)
		{
			string sFolder = BLSA_SessionManager.GetAppSetting(page, "ExportLocation");
			if (string.IsNullOrEmpty(sFolder))
			{
				sError = "ExportLocation waarde voor exporteren document is niet geconfigureerd";
				BLSA_SessionManager.SetAppSetting(page, "ExportLocation", "");	// Disables checking next time
				return false;
			}

			Alchemy.AlchemyClient alchemy = BLSA_SessionManager.GetAlchemy(page);

			AltaLix.Item item = alchemy.GetItemByDatabaseAndID(sAuDbPath, nItemID);
			if (item == null)
			{
				sError = alchemy.GetError();
				return false;
			}
			// Invalid path characters in the database title become '_', and the result is used as
			// a subfolder: export location "C:\Export" and title "Contracts" give
			// "C:\Export\Contracts".
			string sTitle = item.Database.Title;
			char[] invalidPath = Path.GetInvalidPathChars();

			foreach (char stringChar in invalidPath)
			{
				sTitle = sTitle.Replace(stringChar, '_');
			}
			sFolder = Path.Combine(sFolder, sTitle);

			// The item title is the default base name, and a non-empty filename field replaces it
			// below.
			sTitle = item.Title;

			stFile file = new stFile();
			file.nItemID = nItemID;
			file.sDatabase = sAuDbPath;
			file.sDBFolder = "";
			// The item's folder inside its database is filled in through the ref argument and
			// recorded in the metadata as DBFolder.
			alchemy.GetItemLocation(ref item, ref file.sDBFolder, false);

			string[] sFieldNames = null;
			string[] sFieldTypes = null;
			if (!alchemy.GetFieldNames(sAuDbPath, ref sFieldNames, ref sFieldTypes))
			{
				sError = "Fout met ophalen document velden. Probeer het later nogmaals of neem contact op met uw beheerder.";
				return false;
			}

			// The array holds one slot per field name, and sFieldTypes is read at the same index.
			// Slots for fulltext and folder fields keep a null sName, so SaveMetadataFile leaves
			// them out.
			file.aFields = new stField[sFieldNames.Length];
			for (int iField = 0; iField < sFieldNames.Length; iField++)
			{
				string sFieldName = sFieldNames[iField];
				string sFieldValue = "";

				file.aFields[iField] = new stField();
				switch (sFieldTypes[iField].ToString().ToLower())
				{
					case "aufieldfulltext":
					case "aufieldfolder":
						break;
					case "aufieldfilename":
						sFieldValue = alchemy.GetFieldValue(ref item, sFieldName);
						file.aFields[iField].sName = sFieldName;
						file.aFields[iField].sValue = sFieldValue;
						if (string.IsNullOrEmpty(sFieldValue))
						{
							break;
						}
						// If several filename fields are non-empty, the last one read becomes the
						// base name.
						sTitle = sFieldValue;
						break;
					case "aufielddirectory":
					case "aufieldfiled":
					case "aufieldfiledate":
					case "aufieldfilesize":
					case "aufieldformat":
					case "aufieldid":
					case "aufieldtitle":
					case "aufielduserdefined":
					default:
						sFieldValue = alchemy.GetFieldValue(ref item, sFieldName);
						file.aFields[iField].sName = sFieldName;
						file.aFields[iField].sValue = sFieldValue;
						break;
				}
			}
			// Filter title wegens invalid chars
			invalidPath = Path.GetInvalidFileNameChars();
			foreach (var ch in invalidPath)
			{
				sTitle = sTitle.Replace(ch, '_');
			}
			// A title of "Report/Q1" on item 42 becomes "42_Report_Q1", so the file names of
			// different items stay distinct.
			sTitle = item.ID + "_" + sTitle;
			sFolder = Path.Combine(sFolder, sTitle);

			file.sFilename = sFolder;					// incl extension
			if (!alchemy.RetrieveItem(sAuDbPath, nItemID, sFolder, true, true))
			{
				sError = alchemy.GetError();
				return false;
			}
			// The metadata is written only after the document has been retrieved, and its name is
			// the document path plus ".xml".
			return SaveMetadataFile(sFolder + ".xml", file, ref sError);
		}

		/// <summary>
		/// The XML is validated while it is built, so a missing filename, database or field name
		/// returns false before Save, and no file is written. Any exception, including one from IO,
		/// is also returned as false with its message.
		/// </summary>
		static bool SaveMetadataFile(string sFilename, stFile file, ref string sError)
		{
			try
			{
				if (string.IsNullOrEmpty(sFilename))
				{
					sError = "No metadataFile Filename given";
					return false;
				}

				XmlDocument xmlDoc = new XmlDocument();
				XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
				XmlElement files = xmlDoc.CreateElement("Files");
				xmlDoc.AppendChild(files);
				// Inserting the declaration before the root element makes it the first node of the
				// document.
				xmlDoc.InsertBefore(xmldecl, files);

				XmlElement aFile = xmlDoc.CreateElement("File");
				files.AppendChild(aFile);

				if (string.IsNullOrEmpty(file.sFilename))
				{
					sError = "No Filename specified";
					return false;
				}
				XmlElement result = xmlDoc.CreateElement("Filename");
				// Encoding before assigning to InnerXml turns characters such as '&' and '<' in
				// the value into entities instead of parsing them as markup.
				result.InnerXml = HttpUtility.HtmlEncode(file.sFilename.ToString()); ;
				aFile.AppendChild(result);
				if (string.IsNullOrEmpty(file.sDatabase))
				{
					sError = "No database specified";
					return false;
				}
				result = xmlDoc.CreateElement("Database");
				result.InnerXml = HttpUtility.HtmlEncode(file.sDatabase.ToString());
				aFile.AppendChild(result);
				result = xmlDoc.CreateElement("DBFolder");
				result.InnerXml = HttpUtility.HtmlEncode(file.sDBFolder.ToString());
				aFile.AppendChild(result);
				if (file.aFields != null && file.aFields.Length > 0)
				{
					XmlElement fields = xmlDoc.CreateElement("Fields");
					aFile.AppendChild(fields);
					foreach (stField aField in file.aFields)
					{
						// A null name marks a skipped field, while an empty name is treated as an
						// error.
						if (aField.sName != null)
						{
							if (string.IsNullOrEmpty(aField.sName))
							{
								sError = "No FieldName specified";
								return false;
							}
							result = xmlDoc.CreateElement("Field");
							result.InnerXml = HttpUtility.HtmlEncode(aField.sValue.ToString());
							XmlAttribute attr = xmlDoc.CreateAttribute("FieldName");
							attr.Value = aField.sName;
							result.Attributes.Append(attr);
							fields.AppendChild(result);
						}
					}
				}
				// Save creates the file, or replaces one that already exists at that path.
				xmlDoc.Save(sFilename);
				return true;
			}
			catch (Exception e)
			{
				sError = e.Message;
				return false;
			}
		}
	}
}
