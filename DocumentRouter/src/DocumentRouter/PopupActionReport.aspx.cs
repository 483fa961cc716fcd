/*
 * Shows one action log entry, chosen by the logID request parameter, as a two-column table. The
 * table lists the action, date and user, the target and source document locations, and each
 * changed field with its old and new value. Page_Load reads the data through
 * LogManager.GetActionLogReportDetail, takes the LogActions row and any LogChangedFields rows with
 * that ID, and appends rows through AddLine before adding the table to PlaceHolder1. A missing
 * parameter or a null data set returns early with an error row, while parse or lookup exceptions
 * show only the error label.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Xml.XPath;
using System.ComponentModel;


using BusinessLogicLibrary;
using AuServerApi;
using System.Security.Principal;

namespace DocumentRouter
{
	public class PopupActionReport : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm			Form1;
		protected System.Web.UI.HtmlControls.HtmlTable			tblSettings;
		protected System.Web.UI.WebControls.Label	lblError;
		protected System.Web.UI.WebControls.PlaceHolder			PlaceHolder1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				lblError.Visible = false;
				lblError.Text = "";

				System.Web.UI.WebControls.Table outputTable = new System.Web.UI.WebControls.Table();
				outputTable.CssClass			= "PaneContent";
				outputTable.Font.Size			= System.Web.UI.WebControls.FontUnit.XXSmall;
				outputTable.Attributes.Add("cellSpacing", "0");
				outputTable.Attributes.Add("align", "center");
				// Align TOP
				outputTable.Style.Add("vertical-align", "top");
				outputTable.Width = new Unit("100%");

				// Request.Params merges the query string, form, cookies and server variables, so
				// logID may come from any of them.
				if (Request.Params["logID"] == null)
				{
					AddLine(ref outputTable,"Error", "logID not given!");
					AddLine(ref outputTable, "", "");
					PlaceHolder1.Controls.Add(outputTable);						
					return;
				}
				// long.Parse throws on non-numeric input such as 'abc', which the catch turns into
				// the error label with no table.
				long lLogID = long.Parse(Request.Params["logID"].ToString());
				DataSet myDataSet = LogManager.GetActionLogReportDetail(Page, lLogID);
				if (myDataSet == null)
				{
					AddLine(ref outputTable,"Error", "logID not found in files");
					AddLine(ref outputTable, "", "");
					PlaceHolder1.Controls.Add(outputTable);						
					return;
				}
				// The ID is appended to the filter as a number; for example, 42 gives 'LogID =
				// 42'. rows[0] requires a match, and an empty result throws into the catch.
				DataRow[] rows = myDataSet.Tables["LogActions"].Select("LogID = " + lLogID);
				DataRow main = rows[0];
				AddLine(ref outputTable, "LogID", Server.HtmlEncode(main["LogID"].ToString()));
				AddLine(ref outputTable, "Actie", Server.HtmlEncode(main["Action"].ToString()));
				AddLine(ref outputTable, "Datum", Server.HtmlEncode(main["ActionDate"].ToString()));
				AddLine(ref outputTable, "Gebruiker", Server.HtmlEncode(main["UserName"].ToString()));

				AddLine(ref outputTable, "", "");
				// Each blank AddLine call adds a spacer row between the groups of the report.
				AddLine(ref outputTable, "Documenttitel", Server.HtmlEncode(main["Title"].ToString()));

				AddLine(ref outputTable, "", "");
				AddLine(ref outputTable, "Databasetitel", Server.HtmlEncode(main["DatabaseTitle"].ToString()));
				AddLine(ref outputTable, "ItemID", Server.HtmlEncode(main["ItemID"].ToString()));
				AddLine(ref outputTable, "ItemPad", Server.HtmlEncode(main["ItemPath"].ToString()));
				AddLine(ref outputTable, "Database", Server.HtmlEncode(main["Database"].ToString()));

				AddLine(ref outputTable, "", "");
				AddLine(ref outputTable, "Bron Databasetitel", Server.HtmlEncode(main["SourceDatabaseTitle"].ToString()));
				AddLine(ref outputTable, "Bron ItemID", Server.HtmlEncode(main["SourceItemID"].ToString()));
				AddLine(ref outputTable, "Bron ItemPad", Server.HtmlEncode(main["SourceItemPath"].ToString()));
				AddLine(ref outputTable, "Bron Database", Server.HtmlEncode(main["SourceDatabase"].ToString()));

				AddLine(ref outputTable, "", "");
				// FieldCount comes from the log row itself and is not compared with the number of
				// LogChangedFields rows listed below.
				AddLine(ref outputTable, "Velden gewijzigd", Server.HtmlEncode(main["FieldCount"].ToString()));
				rows = myDataSet.Tables["LogChangedFields"].Select("LogID = " + lLogID);
				if (rows.Length > 0)
				{
					AddLine(ref outputTable, "", "");
					foreach (DataRow row in rows)
					{
						string veldnaam = row["FieldName"].ToString();
						// The value is shown as 'old' -> 'new', for example 'Draft' -> 'Final'.
						// The values are encoded, but the bold arrow markup stays raw so that it
						// renders.
						AddLine(ref outputTable, Server.HtmlEncode(veldnaam), "'" + Server.HtmlEncode(row["OldValue"].ToString()) + "' <b>-></b> '" + Server.HtmlEncode(row["NewValue"].ToString()) + "'");
					}
				}

				AddLine(ref outputTable, "", "");

				PlaceHolder1.Controls.Add(outputTable);						
			}
			catch (Exception error)
			{
				lblError.Text = "Error: " + error.Message;
				lblError.Visible = true;
			}
		}

		/// <summary>
		/// Appends a row of two bordered cells with no set widths, copying the table width to the
		/// row. Text is written as raw markup, an empty string becomes &amp;nbsp;, a null string
		/// throws on Length, and the result is always true.
		/// </summary>
		public bool AddLine(ref System.Web.UI.WebControls.Table tbl, string sText1, string sText2)
		{
			System.Web.UI.WebControls.TableRow				tblLine = new System.Web.UI.WebControls.TableRow();
			tblLine.Width = tbl.Width;
			tblLine.CssClass = "TableItemRow";

			System.Web.UI.WebControls.TableCell				tblCellName = new System.Web.UI.WebControls.TableCell();
			tblCellName.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
			tblCellName.BorderWidth = new System.Web.UI.WebControls.Unit("1px");
			string str = sText1;
			if (str.Length == 0)
				str = "&nbsp;";
			tblCellName.Controls.Add(new LiteralControl(str));
			tblLine.Cells.Add(tblCellName);						

			tblCellName = new System.Web.UI.WebControls.TableCell();
			tblCellName.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
			tblCellName.BorderWidth = new System.Web.UI.WebControls.Unit("1px");
			str = sText2;
			if (str.Length == 0)
				str = "&nbsp;";
			tblCellName.Controls.Add(new LiteralControl(str));
			tblLine.Cells.Add(tblCellName);						

			tbl.Rows.Add(tblLine);

			return true;
		}		

		/// <summary>
		/// InitializeComponent is empty here, so this override only passes Init on to the base
		/// page.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
		}
	}
}
