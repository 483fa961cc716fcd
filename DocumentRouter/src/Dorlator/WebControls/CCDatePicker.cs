using System;
using Telerik.Web;
using Telerik.Web.UI;
using Telerik.Web.UI.Calendar;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;

namespace Dorlator.WebControls
{
	/// <summary>
	/// Date Control wrapping a shadow RadDatePicker Control with DateTime output
	/// </summary>
	[DefaultProperty("Text"), ToolboxData("<{0}:CCDatePicker runat=server></{0}:CCDatePicker>")]
	public class CCDatePicker : WebControl, INamingContainer
	{
		#region Control-properties

		/// <summary>Text</summary>
		[Category("Appearance"), Bindable(false), Description("Text of TextBox"), DefaultValue("")]
		public string Text
		{
			// Empty whenever no date is selected, so callers cannot tell a cleared field from a
			// missing picker.
			get
			{
				if (m_DatePicker != null)
				{
					if (m_DatePicker.SelectedDate != null)
					{
						return m_DatePicker.SelectedDate.Value.ToString(m_sDateFormat);
					}
				}
				return "";
			}
			set
			{
				if (m_DatePicker != null)
				{
					// A null or empty string clears the selection instead of failing to parse.
					if (string.IsNullOrEmpty(value))
						m_DatePicker.SelectedDate = null;
					else
					{
                            // ParseExact with the current DateFormat; text in any other layout
                            // throws FormatException to the caller. With "dd-MM-yyyy",
                            // "05-03-2021" becomes 5 March 2021.
                            m_DatePicker.SelectedDate = DateTime.ParseExact(value, m_sDateFormat, null);
					}
				}
			}
		}

		/// <summary>Dateformat</summary>
		[Category("Appearance"), Bindable(false), Description("Date format to read and write to TextBox"), DefaultValue("dd-MM-yyyy")]
		public string DateFormat
		{
			get { return m_sDateFormat; }
			// Text reads and writes through this format, so set it before assigning Text, or an
			// earlier value may fail to parse.
			set { m_sDateFormat = value; }
		}

		/// <summary>Width</summary>
		[Category("Appearance"), Bindable(false), Description("Width of TextBox (when used)")]
		public override Unit Width
		{
			// Width, Enabled, EnableViewState and CssClass all live on the inner picker, not on
			// this wrapper.
			get { return m_DatePicker.Width; }
			set { m_DatePicker.Width = value; }
		}

		/// <summary>Readonly</summary>
		[Category("Appearance"), Bindable(false), Description("ReadOnly"), DefaultValue(false)]
		public bool ReadOnly
		{
			// Read-only here only stops typing into the picker.
			get { return !m_DatePicker.EnableTyping; }
			set { m_DatePicker.EnableTyping = !value; }
		}

		/// <summary>Enabled</summary>
		[Category("Appearance"), Description("Enabled"), Bindable(false), DefaultValue(true)]
		public override bool Enabled
		{
			get { return m_DatePicker.Enabled; }
			set { m_DatePicker.Enabled = value; }
		}

		/// <summary>EnableViewState</summary>
		[Category("Appearance"), Description("EnableViewState"), Bindable(false), DefaultValue(true)]
		public override bool EnableViewState
		{
			get { return m_DatePicker.EnableViewState; }
			set { m_DatePicker.EnableViewState = value; }
		}

		/// <summary>CssClass</summary>
		[Category("Appearance"), Description("CssClass"), Bindable(false), DefaultValue("")]
		public override string CssClass
		{
			get { return m_DatePicker.CssClass; }
			set { m_DatePicker.CssClass = value; }
		}

		#endregion

		/// <summary>The shadow RadDatePicker-object</summary>
		private RadDatePicker m_DatePicker = new RadDatePicker();

		/// <summary>Textbox-control to use for reading the value from if set</summary>
		private string m_sTextBoxToUse = "";
		/// <summary>Date format of TextBox-control to use written to and read from</summary>
		private string m_sDateFormat = "dd-MM-yyyy";

		/// <summary>Constructor sets Verdana font, 
		/// min (01-01-1800) max (01-01-2200) date</summary>
		public CCDatePicker()
		{
			Font.Name = "Verdana";
			Font.Size = FontUnit.XXSmall;

			// Dates outside 1800-01-01 to 2200-01-01 fall outside the picker's accepted range.
			m_DatePicker.MinDate = new DateTime(1800, 1, 1);
			m_DatePicker.MaxDate = new DateTime(2200, 1, 1);
		}

		#region Basic-functions

		/// <summary>Sets date in Control</summary>
		/// <param name="dtDate">Date to set</param>
		public void SetDate(System.DateTime dtDate)
		{
			// Goes through Text, so the date is formatted and then parsed again with the same
			// DateFormat.
			this.Text = dtDate.ToString(this.DateFormat.ToString());
		}

		/// <summary>Gets date from Control</summary>
		/// <returns>Date</returns>
		public System.DateTime GetDate()
		{
			// Text that is empty or cannot be converted throws FormatException to the caller, so
			// a missing or bad date is never taken for the chosen one.
			// Uses nl-NL parsing regardless of DateFormat; this matches only for formats that
			// culture reads the same way, such as the default "dd-MM-yyyy".
			return Convert.ToDateTime(Text, new CultureInfo("nl-NL"));
		}

		#endregion

		#region Toepassing
		/// <summary>Render event; write the RadDatePicker-object</summary>
		/// <param name="output">Current HTML</param>
		protected override void Render(HtmlTextWriter output)
		{
			// In the designer a placeholder label is written and the picker is not rendered.
			if (this.Site != null && this.Site.DesignMode)
			{
				output.Write("<b>[" + this.Site.Name + "] v1.0</b>");
				return;
			}

			// When a text box name is set, the picker is hidden.
			if (m_sTextBoxToUse.Length == 0)
			{
				m_DatePicker.Visible = true;
			}
			else
			{
				m_DatePicker.Visible = false;
			}

			base.Render(output);
		}
		#endregion

		protected override void CreateChildControls()
		{
			// The inner ID comes from this control's ID, so the control needs its ID before child
			// controls are created.
			m_DatePicker.ID = this.ID + "_date";
			m_DatePicker.Visible = (m_sTextBoxToUse.Length == 0);
			// Marks the current day in the calendar with the "rcToday" CSS class.
			RadCalendarDay today = new RadCalendarDay();
			today.Repeatable = RecurringEvents.Today;
			today.ItemStyle.CssClass = "rcToday";
			m_DatePicker.Calendar.SpecialDays.Add(today);
			Controls.Add(m_DatePicker);
		}

		/// <summary>Sets the date-control red to show an error has occured</summary>
		private void Set_Rood()
		{
			BorderColor = Color.Red;
			BorderWidth = new Unit("1px");
			BorderStyle = BorderStyle.Solid;
		}
	}
}
