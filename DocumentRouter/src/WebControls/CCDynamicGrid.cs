/*
 * Renders a paged HTML table of a DataTable held in the session and turns link postbacks into row
 * changes on it. Each command is rendered as a postback link whose argument RaisePostBackEvent
 * splits into a name and a row index. The mode, selected row and page number live in view state so
 * the next postback finds them, while Data lives in the session under a key built from the page
 * path and the control ID. On save, GetEditRow reads the posted inputs named by FieldName and
 * converts them to the column types, and the On* methods write the result into Data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;

namespace WebControls
{
	/// <summary>
	/// Grid editor for one table of a settings DataSet. It lists the rows of Data that StaticFilter
	/// selects, edits one row or a new one, and puts the changes into Data; the page writes Data's
	/// DataSet to disk. Data is kept in the session, so it stays the same table across postbacks.
	/// Each command raises its Click event; without a handler the grid does its own default work,
	/// which a handler does by calling the matching On* method.
	/// TableFormats.xml (SetTableSettings) may give a column a Caption, Hidden="true", and a lookup:
	/// LookupTable, a table of DataSetLookup whose LookupValue column (LookupText shown) fills a drop-down.
	/// &lt;TableFormats&gt;&lt;Column Table="Report" Name="auDBPath" LookupTable="Archive" LookupValue="auDBPath"/&gt;&lt;/TableFormats&gt;
	/// </summary>
	public class CCDynamicGrid : WebControl, IPostBackEventHandler
	{
		/// <summary>
		/// When one of these events has a handler, the handler replaces the matching default work
		/// entirely (see Raise).
		/// </summary>
		public event EventHandler ClickNew;
		public event EventHandler ClickEdit;
		public event EventHandler ClickSaveEdit;
		public event EventHandler ClickSaveNew;
		public event EventHandler ClickDelete;

		/// <summary>
		/// Loaded by SetTableSettings. It is not kept across requests, so the page must load it
		/// again each time before render, or columns show with no caption, hiding or lookup.
		/// </summary>
		private XmlDocument m_TableSettings;
		/// <summary>
		/// Both texts start empty on each request. A message set while handling a postback
		/// therefore shows in that response only.
		/// </summary>
		private string m_sError = "";
		private string m_sMessage = "";

		/// <summary>
		/// These settings are plain fields, not view state, so they last one request; markup or
		/// page code sets them again each time.
		/// </summary>
		public string CSSFile = "";
		public string Title = "";
		public string StaticFilter = "";
		public string DefaultValues = "";
		public DataSet DataSetLookup;
		public int VisibleRows = 50;
		public bool AllowNew = true;
		public bool AllowEdit = true;
		public bool AllowDelete = true;
		public bool AllowOpen = false;
		public bool AddEmptyElementToCombo = false;
		public bool ShowMessage = true;

		/// <summary>
		/// The control renders as a div element.
		/// </summary>
		public CCDynamicGrid() : base(HtmlTextWriterTag.Div)
		{
		}

		/// <summary>
		/// Both the request path and UniqueID go into the key, so two grids on one page, or the
		/// same control ID on two pages, keep separate tables.
		/// </summary>
		private string SessionKey { get { return "CCDynamicGrid:" + Page.Request.Path + ":" + UniqueID; } }

		public DataTable Data
		{
			// The session returns null for a key never set, and RenderContents then draws only the
			// title and message.
			get { return (DataTable)Page.Session[SessionKey]; }
			set { Page.Session[SessionKey] = value; }
		}

		public string TableName
		{
			get { return (string)ViewState["TableName"] ?? ""; }
			set { ViewState["TableName"] = value; }
		}

		/// <summary>"", "Edit" or "New".</summary>
		private string Mode
		{
			get { return (string)ViewState["Mode"] ?? ""; }
			set { ViewState["Mode"] = value; }
		}

		/// <summary>Index in Data.Rows of the row a command was given for.</summary>
		private int SelectedRow
		{
			// The default of -1 means no row is selected, and every use of the index checks it
			// against the range 0 to Rows.Count.
			get { return (int)(ViewState["SelectedRow"] ?? -1); }
			set { ViewState["SelectedRow"] = value; }
		}

		private int PageIndex
		{
			get { return (int)(ViewState["PageIndex"] ?? 0); }
			set { ViewState["PageIndex"] = value; }
		}

		/// <summary>
		/// Clears the formats first, so a path that does not exist leaves the grid with no formats
		/// rather than with older ones.
		/// </summary>
		public void SetTableSettings(string sPath)
		{
			m_TableSettings = null;
			if (File.Exists(sPath))
			{
				m_TableSettings = new XmlDocument();
				m_TableSettings.Load(sPath);
			}
		}

		public void SetError(string sError)
		{
			m_sError = sError;
		}

		private string Format(DataColumn column, string sAttribute)
		{
			if (m_TableSettings == null)
				return null;
			// SelectSingleNode takes the first Column element that matches both the table name and
			// the column name.
			XmlElement format = (XmlElement)m_TableSettings.SelectSingleNode(string.Format("/TableFormats/Column[@Table='{0}' and @Name='{1}']", column.Table.TableName, column.ColumnName));
			// GetAttribute returns "" for a missing attribute, so HasAttribute is checked first:
			// null means "not set", which callers replace with a default through ??.
			return format == null || !format.HasAttribute(sAttribute) ? null : format.GetAttribute(sAttribute);
		}

		private List<DataColumn> VisibleColumns()
		{
			List<DataColumn> columns = new List<DataColumn>();
			foreach (DataColumn column in Data.Columns)
			{
				// Only the exact text "true" hides a column; "True" or "1" leave it visible.
				if (Format(column, "Hidden") != "true")
					columns.Add(column);
			}
			return columns;
		}

		private string FieldName(DataColumn column)
		{
			// The column's ordinal is used, not its name, so any column name gives a valid form
			// field name. With the default '$' separator, grid "Grid1" column 2 gives "Grid1$f2".
			return UniqueID + IdSeparator + "f" + column.Ordinal;
		}

		/// <summary>The values of the row being edited or added, as posted; the row is not in Data.</summary>
		public DataRow GetEditRow()
		{
			// NewRow gives a row with the table's defaults that is not added to Data. In Edit mode
			// the selected row's values are copied in first, so hidden columns, which post no
			// input, keep their values.
			DataRow row = Data.NewRow();
			if (Mode == "Edit" && SelectedRow >= 0 && SelectedRow < Data.Rows.Count)
				row.ItemArray = Data.Rows[SelectedRow].ItemArray;
			foreach (DataColumn column in VisibleColumns())
			{
				string sValue = Page.Request.Form[FieldName(column)];
				// An unchecked checkbox posts nothing, so a null value means false and any posted
				// value means true.
				if (column.DataType == typeof(bool))
					row[column] = sValue != null;
				// An automatic number left empty keeps the number that the table gives the row.
				else if (sValue != null && !(column.AutoIncrement && sValue.Length == 0))
					row[column] = sValue.Length == 0 && column.DataType != typeof(string) ? DBNull.Value : Convert.ChangeType(sValue, column.DataType, CultureInfo.InvariantCulture);
			}
			return row;
		}

		public void OnClickNew(object sender, EventArgs e)
		{
			Mode = "New";
		}

		public void OnClickEdit(object sender, EventArgs e)
		{
			Mode = "Edit";
		}

		public void OnClickSaveEdit(object sender, EventArgs e)
		{
			if (Mode == "Edit" && SelectedRow >= 0 && SelectedRow < Data.Rows.Count)
			{
				// Assigning ItemArray changes the existing row in place, so it keeps its position
				// in Data.Rows and its state changes from Unchanged to Modified.
				Data.Rows[SelectedRow].ItemArray = GetEditRow().ItemArray;
				m_sMessage = "Laatste wijziging opgeslagen";
			}
			// The mode is cleared even when the index was out of range and nothing was saved.
			Mode = "";
		}

		public void OnClickSaveNew(object sender, EventArgs e)
		{
			// A SaveNew postback that arrives outside New mode adds nothing.
			if (Mode != "New")
				return;
			DataRow row = GetEditRow();
			// DefaultValues are applied after the posted values, so they override them. For
			// "Status=Open; Note=a=b", Status gets "Open" and Note gets "a=b"; a part with no '=',
			// or one that starts with '=', is skipped.
			foreach (string sDefault in DefaultValues.Split(';'))
			{
				int nIs = sDefault.IndexOf('=');
				if (nIs > 0)
					row[sDefault.Substring(0, nIs).Trim()] = sDefault.Substring(nIs + 1).Trim();
			}
			// A new row gets the next free number in the table's ID column when none was given.
			DataColumn idColumn = Data.Columns["ID"];
			// DBNull.ToString() is "", so both an empty value and DBNull count as "no ID given".
			if (idColumn != null && !idColumn.AutoIncrement && row[idColumn].ToString() == "")
			{
				int nMax = 0, nId;
				foreach (DataRow other in Data.Rows)
				{
					// The RowState test comes first in the && because reading a value from a
					// Deleted row throws. For IDs 3, 7 and "x", nMax ends at 7 and the new row
					// gets 8; in an empty table it gets 1.
					if (other.RowState != DataRowState.Deleted && int.TryParse(other[idColumn].ToString(), out nId) && nId > nMax)
						nMax = nId;
				}
				row[idColumn] = nMax + 1;
			}
			Data.Rows.Add(row);
			m_sMessage = "Laatste wijziging opgeslagen";
			Mode = "";
		}

		public void OnClickDelete(object sender, EventArgs e)
		{
			if (SelectedRow >= 0 && SelectedRow < Data.Rows.Count)
			{
				// Delete only marks a row as Deleted and leaves it in Rows, except for a row added
				// since the last AcceptChanges, which is removed. Removing such a row shifts the
				// indices of the rows after it.
				Data.Rows[SelectedRow].Delete();
				m_sMessage = "Laatste wijziging opgeslagen";
			}
			// The selection is cleared whether or not a row was deleted.
			SelectedRow = -1;
			Mode = "";
		}

		/// <summary>Commands: New, Edit:row, Delete:row, SaveEdit, SaveNew, Cancel, Page:n.</summary>
		public void RaisePostBackEvent(string eventArgument)
		{
			string[] command = eventArgument.Split(':');
			// For "Edit:4", nArgument is 4, and a command without ':' gets -1; a non-numeric
			// argument makes int.Parse throw.
			int nArgument = command.Length > 1 ? int.Parse(command[1]) : -1;
			switch (command[0])
			{
				case "New":
					Raise(ClickNew, OnClickNew);
					break;
				case "Edit":
					// SelectedRow is set before the event is raised, so both a handler and the
					// default work see the clicked row; it stays in view state for the SaveEdit
					// postback that follows.
					SelectedRow = nArgument;
					Raise(ClickEdit, OnClickEdit);
					break;
				case "Delete":
					SelectedRow = nArgument;
					Raise(ClickDelete, OnClickDelete);
					break;
				case "SaveEdit":
					Raise(ClickSaveEdit, OnClickSaveEdit);
					break;
				case "SaveNew":
					Raise(ClickSaveNew, OnClickSaveNew);
					break;
				case "Cancel":
					// Cancel and Page raise no event, and an unknown command does nothing.
					Mode = "";
					break;
				case "Page":
					PageIndex = nArgument;
					break;
			}
		}

		private void Raise(EventHandler handler, EventHandler defaultWork)
		{
			// The default work runs only when no handler is attached; a handler that still wants
			// it calls the matching On* method.
			if (handler != null)
				handler(this, EventArgs.Empty);
			else
				defaultWork(this, EventArgs.Empty);
		}

		private void RenderCommand(HtmlTextWriter writer, string sText, string sCommand)
		{
			// The true argument registers the argument for event validation, which ASP.NET checks
			// for every postback argument it receives.
			writer.AddAttribute(HtmlTextWriterAttribute.Href, Page.ClientScript.GetPostBackClientHyperlink(this, sCommand, true));
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "GridCommand");
			writer.RenderBeginTag(HtmlTextWriterTag.A);
			writer.WriteEncodedText(sText);
			writer.RenderEndTag();
			writer.Write(" ");
		}

		private void RenderInput(HtmlTextWriter writer, DataColumn column, DataRow row)
		{
			// row is null for a new row, which leaves every input empty.
			string sValue = row == null ? "" : row[column].ToString();
			writer.AddAttribute(HtmlTextWriterAttribute.Name, FieldName(column));
			string sLookupTable = Format(column, "LookupTable");
			if (column.DataType == typeof(bool))
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Type, "checkbox");
				// bool.ToString() gives "True", the same text as bool.TrueString, so a true cell
				// is checked; DBNull gives "" and stays unchecked.
				if (sValue == bool.TrueString)
					writer.AddAttribute(HtmlTextWriterAttribute.Checked, "checked");
				writer.RenderBeginTag(HtmlTextWriterTag.Input);
				writer.RenderEndTag();
			}
			else if (sLookupTable != null && DataSetLookup != null && DataSetLookup.Tables[sLookupTable] != null)
			{
				string sValueColumn = Format(column, "LookupValue") ?? column.ColumnName;
				string sTextColumn = Format(column, "LookupText") ?? sValueColumn;
				writer.RenderBeginTag(HtmlTextWriterTag.Select);
				if (AddEmptyElementToCombo)
					RenderOption(writer, "", "", sValue);
				// An empty value counts as listed, so no blank extra option is added for it.
				// Without AddEmptyElementToCombo, no option is marked selected, and the browser
				// then selects and posts the first lookup value.
				bool bListed = sValue.Length == 0;
				foreach (DataRow lookup in DataSetLookup.Tables[sLookupTable].Rows)
				{
					if (lookup.RowState != DataRowState.Deleted)
					{
						RenderOption(writer, lookup[sValueColumn].ToString(), lookup[sTextColumn].ToString(), sValue);
						bListed |= lookup[sValueColumn].ToString() == sValue;
					}
				}
				// A value that the row holds and the list lacks is offered too, so that an edit keeps it.
				if (!bListed)
					RenderOption(writer, sValue, sValue, sValue);
				writer.RenderEndTag();
			}
			else
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
				writer.AddAttribute(HtmlTextWriterAttribute.Value, sValue);
				writer.RenderBeginTag(HtmlTextWriterTag.Input);
				writer.RenderEndTag();
			}
		}

		private static void RenderOption(HtmlTextWriter writer, string sValue, string sText, string sSelected)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Value, sValue);
			// The comparison is exact and case-sensitive, so "a" does not select an option with
			// value "A".
			if (sValue == sSelected)
				writer.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
			writer.RenderBeginTag(HtmlTextWriterTag.Option);
			writer.WriteEncodedText(sText);
			writer.RenderEndTag();
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			if (CSSFile.Length > 0)
				writer.Write("<link rel=\"stylesheet\" type=\"text/css\" href=\"" + ResolveUrl("~/" + CSSFile) + "\" />");
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "GridTitle");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			writer.WriteEncodedText(Title);
			writer.RenderEndTag();
			// An error takes priority over a message and is shown even when ShowMessage is false.
			if (m_sError.Length > 0 || (ShowMessage && m_sMessage.Length > 0))
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Class, m_sError.Length > 0 ? "GridError" : "GridMessage");
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				writer.WriteEncodedText(m_sError.Length > 0 ? m_sError : m_sMessage);
				writer.RenderEndTag();
			}
			if (Data == null)
				return;

			List<DataColumn> columns = VisibleColumns();
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "Grid");
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			foreach (DataColumn column in columns)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Th);
				writer.WriteEncodedText(Format(column, "Caption") ?? column.ColumnName);
				writer.RenderEndTag();
			}
			// This empty header cell sits above the column that holds the commands of each row.
			writer.RenderBeginTag(HtmlTextWriterTag.Th);
			writer.RenderEndTag();
			writer.RenderEndTag();

			// The input row for a new record is drawn above the listed rows.
			if (Mode == "New")
				RenderEditRow(writer, columns, null, "SaveNew");

			// Select with a filter returns only current rows, so rows marked Deleted drop out of
			// the grid.
			DataRow[] rows = Data.Select(StaticFilter);
			// This clamps the page to the last one that has rows. With VisibleRows 50, 120 rows
			// and PageIndex 5, nFirst is min(250, 119/50*50) = 100, so rows 100 to 119 are shown;
			// with no rows, nFirst is 0.
			int nFirst = Math.Min(PageIndex * VisibleRows, Math.Max(0, rows.Length - 1) / VisibleRows * VisibleRows);
			for (int i = nFirst; i < rows.Length && i < nFirst + VisibleRows; i++)
			{
				// Commands carry the row's index in Data.Rows, not its place in the filtered
				// array, because SelectedRow indexes Data.Rows.
				int nRow = Data.Rows.IndexOf(rows[i]);
				if (Mode == "Edit" && nRow == SelectedRow)
				{
					RenderEditRow(writer, columns, rows[i], "SaveEdit");
					continue;
				}
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				foreach (DataColumn column in columns)
				{
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					writer.WriteEncodedText(rows[i][column].ToString());
					writer.RenderEndTag();
				}
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				if (AllowEdit)
					RenderCommand(writer, "Wijzigen", "Edit:" + nRow);
				if (AllowDelete)
					RenderCommand(writer, "Verwijderen", "Delete:" + nRow);
				writer.RenderEndTag();
				writer.RenderEndTag();
			}
			writer.RenderEndTag();

			// Page links appear only when the rows fill more than one page; 120 rows with
			// VisibleRows 50 give links 1, 2 and 3.
			for (int nPage = 0; rows.Length > VisibleRows && nPage * VisibleRows < rows.Length; nPage++)
				RenderCommand(writer, (nPage + 1).ToString(), "Page:" + nPage);
			// The New link is hidden while a row is being edited or added.
			if (AllowNew && Mode == "")
				RenderCommand(writer, "Nieuw", "New");
		}

		private void RenderEditRow(HtmlTextWriter writer, List<DataColumn> columns, DataRow row, string sSaveCommand)
		{
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			foreach (DataColumn column in columns)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				RenderInput(writer, column, row);
				writer.RenderEndTag();
			}
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			RenderCommand(writer, "Opslaan", sSaveCommand);
			RenderCommand(writer, "Annuleren", "Cancel");
			writer.RenderEndTag();
			writer.RenderEndTag();
		}
	}
}
