using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using Alchemy;

namespace GenericControls
{
	/// <summary>
	/// Keyword search pane with a database dropdown limited to the user's permissions, a phrase
	/// box, a profile box and a paged result grid.
	/// </summary>
	public class SearchPane : System.Web.UI.UserControl
    {
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.ImageButton m_btnSearch;
		protected System.Web.UI.WebControls.Table tbHeader;
		protected System.Web.UI.WebControls.Table tbContent;
		protected System.Web.UI.WebControls.Label lblArchive;
		protected System.Web.UI.WebControls.DropDownList dpDatabases;
		protected System.Web.UI.WebControls.Label lblPhrase;
		protected System.Web.UI.WebControls.TextBox textPhrase;
		protected System.Web.UI.WebControls.TextBox textProfile;
		protected System.Web.UI.WebControls.Label lblDocuments;
		protected System.Web.UI.WebControls.DataGrid dgDocs;

		protected string sError = "";


		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			this._InitHeader();
			InitializeComponent();
			My_InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
		}
	private void My_InitializeComponent()
	{    
			this.dgDocs.PageIndexChanged += new DataGridPageChangedEventHandler(this.dgDocs_PageIndexChanged);
		}
		#endregion

	private void _InitHeader()
		{
			System.Web.UI.WebControls.Label headerLabel = new System.Web.UI.WebControls.Label();
			headerLabel.ID = "Header";
			headerLabel.Text = "Zoeken op trefwoord";
	                  
			//banner in tabel stoppen
			System.Web.UI.WebControls.TableRow row = new System.Web.UI.WebControls.TableRow();
			
			System.Web.UI.WebControls.TableCell cell = new System.Web.UI.WebControls.TableCell();          
			cell.Controls.Add(headerLabel);
			row.Cells.Add(cell);
			
			// An empty right-aligned second cell.
			cell = new System.Web.UI.WebControls.TableCell();          
			cell.HorizontalAlign = HorizontalAlign.Right;
			row.Cells.Add(cell);

			tbHeader.Rows.Add(row);
			tbHeader.CssClass = "PaneHeader";
			tbHeader.Width=new Unit("100%");
		}

		
		public System.Web.UI.WebControls.DataGrid Docs
		{
			get { return this.dgDocs; }
		}

		public System.Web.UI.WebControls.ImageButton btnSearch
		{
			get { return this.m_btnSearch; }
		}

		public string GetError
		{
			get { return this.sError; }
		}		

		# region public methods
		//databases that are on the operational template, are initated
		public bool InitSearchPane()
		{
			//init dropdown for databases
			if (!this.InitDpDatabases())
			{
				return false;
			}

			//voeg lookup toe aan de textbox
			this.textPhrase.Attributes.Add("onkeydown", "try{if(event.which || event.keyCode)" + 
				"{if ((event.which == 13) || (event.keyCode == 13)) " + 
				"{" + "document.getElementById('" + this.m_btnSearch.UniqueID + "').click();return false;" + "}} else {return true}; }" + " catch(e){}");

			//keydown op onderwerp
			this.textProfile.Attributes.Add("onkeydown", "try{if(event.which || event.keyCode)" + 
				"{if ((event.which == 13) || (event.keyCode == 13)) " + 
				"{" + "document.getElementById('" + this.m_btnSearch.UniqueID + "').click();return false;" + "}} else {return true}; }" + " catch(e){}");
			
			return true;
		}
		
		public string GetSrcItemDBPath()
		{
			try
			{
				// Returns the text of cell 4 of the selected row, or "" when nothing is selected
				// or on any failure.
				int index = this.dgDocs.SelectedIndex;
				if (index == -1)
				{
					return "";
				}
				return this.dgDocs.Items[this.dgDocs.SelectedIndex].Cells[4].Text;
			}
			catch (Exception)
			{
				return "";
			}
		}

		/// <summary>
		/// The return value of GetCurrentDatabases is not checked, and tmp starts as an empty
		/// array. Databases without a title or without user permission are skipped. Item values are
		/// the converted paths. The method always returns true with the blank first item selected.
		/// </summary>
		public bool InitDpDatabases()
		{
			Alchemy.AlchemyClient alch = BusinessLogicLibrary.BLSA_SessionManager.GetAlchemy(this.Page);

			string[] tmp = new string[0];
			alch.GetCurrentDatabases(ref tmp);

			//add empty item
			this.dpDatabases.Items.Add(new ListItem("", ""));
						
			//de huidige geselecteerde door user
			foreach (string sDBPath in tmp)
			{
				//niet gelukt om anders af te vangen
				string sDbTitle = "";
				if (!alch.GetDatabaseTitle(sDBPath, ref sDbTitle))
				{
					continue;
				}

				//check of de user er rechten op heeft
				if (!BusinessLogicLibrary.BLDM_DocumentManager.HasUserDatabasePermission(this.Page, sDbTitle))
				{
					continue;
				}

				//toevoegen aan list, het path is anders voor de source
				string sPath = sDBPath;
				alch.PathToAlchemyPath(ref sPath);
				//zit hij er al in?
				if (this.dpDatabases.Items.FindByText(sDbTitle) == null)
				{
					// Deduplicated by title, so the first path found for a title wins.
					this.dpDatabases.Items.Add(new ListItem(sDbTitle, sPath));			
				}
			}

			this.dpDatabases.SelectedIndex = 0;

			return true;
		}

		public bool ShowResults()
		{
			try
			{
				//database uit dropdown opzoeken
				string db = this.dpDatabases.SelectedValue;
				string phrase = this.textPhrase.Text;
				string profile = this.textProfile.Text;

				Alchemy.AlchemyClient alch = BusinessLogicLibrary.BLSA_SessionManager.GetAlchemy(this.Page);

				System.Collections.Hashtable ht = new System.Collections.Hashtable();
				// Criteria are added only for non-empty text, so two empty boxes give an empty
				// table of criteria.
				if (!string.IsNullOrEmpty(phrase))
				{
					ht.Add("FULLTEXT", phrase);
				}
				if (!string.IsNullOrEmpty(profile))
				{
					ht.Add("FULLPROFILE", profile);
				}

				this.lblDocuments.Text = "Documenten";
				DataTable dt = alch.GetDocuments(db, ref ht);

				if (dt == null)
				{
					sError = "Error, Reportpane, Kan query niet uitvoeren" + alch.GetError();
					return false;
				}

				//src database id opslaan
				BusinessLogicLibrary.BLSA_SessionManager.SetString(this.Page, "AuDbSourcePath", db);

				// Vul grid
				// A new search may have fewer pages than the page shown last.
				if (this.dgDocs.CurrentPageIndex * this.dgDocs.PageSize >= dt.Rows.Count)
					this.dgDocs.CurrentPageIndex = 0;
				// With PageSize 10, page 3 and 25 rows, 30 is at least 25, so the grid falls back
				// to page 0 before binding. Binding to a page index past the page count throws.
				this.dgDocs.DataSource = dt;        
				this.dgDocs.DataBind();                   

				// Eerste rij altijd selecteren als er rijen zijn
				if (this.dgDocs.Items.Count > 0)
				{
					// Selection is relative to the current page, and row 0 of that page maps to
					// data row CurrentPageIndex * PageSize. For example, page 2 with size 10 gives
					// data row 20.
					this.dgDocs.SelectedIndex = 0;		
					
					//gegevens ophalen van de database
					System.Data.DataTable dt2 = (System.Data.DataTable)this.dgDocs.DataSource;									
					string sAlchID = dt2.Rows[this.dgDocs.CurrentPageIndex * this.dgDocs.PageSize]["_ID"].ToString();

					//sessie opslaan
					BusinessLogicLibrary.BLSA_SessionManager.SetString(this.Page, "AuDbSourceItem", sAlchID);
                    
					//documents label aanpassen
					this.lblDocuments.Text += " (" + dt.Rows.Count.ToString() + ")";
				}

				// The pager shows only when there is more than one page.
				this.dgDocs.PagerStyle.Visible = (this.dgDocs.PageCount > 1);

				return true;
			}
			catch (System.Exception e)
			{
				this.sError = "Error showing results: " + e.Message;
				return false;
			}
		}
	
		public string GetSelectedItemID()
		{
			try
			{
				// Cell 1 is expected to hold a LinkButton as its first control. A failed cast or
				// index returns "".
				if (this.dgDocs.Items.Count == 0)
				{
					return "";
				}

				if (this.dgDocs.SelectedIndex == -1)
				{
					return "";
				}

				//controleer of er wel geselecteerde rijen zijn
				LinkButton lb = (LinkButton)this.dgDocs.Items[this.dgDocs.SelectedIndex].Cells[1].Controls[0];
				//^cell 1 is de ID kolom in de navigation datagrid
				return lb.Text;
			}
			catch
			{
				return "";
			}
		}	

		public string GetSelectedFullTitle()
		{
			// The title is the link text in cell 3 of the selected row. Any failure returns "".
			try
			{
				//controleer of er wel geselecteerde rijen zijn
				if (this.dgDocs.SelectedIndex == -1)
				{
					return "";
				}
				
				LinkButton lb = (LinkButton)this.dgDocs.Items[this.dgDocs.SelectedIndex].Cells[1].Controls[0];
				//^cell 1 is de ID kolom in de navigation datagrid
				
				lb = (LinkButton)this.dgDocs.Items[this.dgDocs.SelectedIndex].Cells[3].Controls[0];
				return lb.Text;
			}
			catch
			{
				return "";
			}
		}
		
		public DataRow GetCurrentReport()
		{
			return null;
		}

		/// <summary>
		/// Moves only within the rows of the current page. It returns false at the last row and
		/// never changes the page.
		/// </summary>
		public bool SelectedNextItem()
		{
		    try
			{
				int index = this.dgDocs.SelectedIndex;
				if (index == -1)
				{
					return false;
				}

				if (this.dgDocs.Items.Count - 1 == index)
				{
					return false;
				}
				
				this.dgDocs.SelectedIndex += 1;

				return true;
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		#endregion

		# region Event Handlers
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The dropdown is filled only on the first load. Its items come back from view state
			// on postbacks.
			if (!this.Page.IsPostBack)
			{
				InitSearchPane();
			}
		}
				
		private void listReport_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			//reset grid
			this.dgDocs.CurrentPageIndex = 0;
			this.ShowResults();
		}

		private void dgDocs_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			//data grid pager
			this.dgDocs.CurrentPageIndex = e.NewPageIndex;
			// Re-runs the search with the current dropdown and text values for the new page.
			this.ShowResults();
		}
		#endregion
	}
}
