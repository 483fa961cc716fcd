/*
 * Builds one field for a web form. The constructor appends rows to a caller's Table and creates
 * the input control chosen by CtrlTypeEnum, and the properties then read and write that control as
 * plain strings. Each property switches on the kind fixed at construction and casts control to the
 * matching concrete type, so the kind and the control must stay in step. All the rows added are
 * remembered, so Visible can hide the label and the input together. Check boxes show their caption
 * themselves and use CheckTrue and CheckFalse to map the ticked state to field values.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Data.Sql;
using System.Data.Common;
using System.Runtime.InteropServices;
using System.Collections;

namespace DocumentRouter
{
	public class CtrlBuilder
	{
		/// <summary>
		/// Fixed at construction; every property dispatches on it.
		/// </summary>
		private CtrlTypeEnum eCtrlType;

		public string FieldName = "";
		/// <summary>
		/// Public so the page can reach the created control. Replacing it with a control of a
		/// different type breaks the casts in the properties.
		/// </summary>
		public System.Web.UI.Control control = null;
		public string m_LabelText = "";
		private Label label = null;

        public string LookUpTable = "";
		private bool bReadOnly = false;
		private bool bCanEdit = false;
		private bool bTriggerClientUpdate = false;

		/// <summary>
		/// Every row this instance appended to the table: the spacer, the label row for kinds other
		/// than check box, and the input row.
		/// </summary>
		private System.Collections.ArrayList m_rows = new ArrayList();

		private string m_DefaultValue = "";

		private string sCheckBoxTrue = "";
		private string sCheckBoxFalse = "";

        public CtrlBuilder()
        {          
        }        

        /// <summary>
        /// Rows are appended in order: a 1-pixel spacer, a label row unless the kind is a check
        /// box, then the input row. A text field therefore adds three rows and a check box two. An
        /// empty sLabelText falls back to the field name.
        /// </summary>
        public CtrlBuilder(string sFieldName, string sID, CtrlTypeEnum CtrlType, ref Table tbControls, bool bCanEditValue, string sLabelText, Page page)
        {
		    eCtrlType	  = CtrlType;					  
            FieldName     = sFieldName;
		    bReadOnly	  = !bCanEditValue;
		    bCanEdit      = bCanEditValue;
            if (sLabelText == "")
            {
                m_LabelText = sFieldName;
            }
            else
            {
                m_LabelText = sLabelText;
            }

            AddDummyRow(ref tbControls);
            if (eCtrlType != CtrlTypeEnum.CtrlCheckBox)
            {
                AddLabel(m_LabelText, sID, ref tbControls);
            }
           
		    switch (eCtrlType)
		    {
			    case CtrlTypeEnum.CtrlText:		    
				    Dorlator.WebControls.CCDefaultTextBox text = new Dorlator.WebControls.CCDefaultTextBox();
				    text.Width = 200;
				    text.ReadOnly = bReadOnly;	
				    text.ImageDir = VirtualPath + "Images";    
                    text.TextAlignment = Dorlator.WebControls.Alignment.Left;
				    // m_DefaultValue is still empty at this point, so a real default takes effect
				    // only through the DefaultValue setter after construction.
				    text.DefaultValue = m_DefaultValue;
				    control = text;
				    break;

			    case CtrlTypeEnum.CtrlInteger:
				    Dorlator.WebControls.CCDefaultTextBox num = new Dorlator.WebControls.CCDefaultTextBox();
				    num.Width = 200;
				    num.ReadOnly = bReadOnly;
				    num.ImageDir = VirtualPath + "Images";
				    num.DefaultValue = m_DefaultValue;
				    num.TextAlignment = Dorlator.WebControls.Alignment.Right;
				    control = num;
				    break;

			    case CtrlTypeEnum.CtrlFloat:
				    Dorlator.WebControls.CCDefaultTextBox doubleVal = new Dorlator.WebControls.CCDefaultTextBox();
				    doubleVal.Width = 200;
				    doubleVal.ReadOnly = bReadOnly;
				    doubleVal.ImageDir = VirtualPath + "Images";
				    doubleVal.DefaultValue = m_DefaultValue;
				    doubleVal.TextAlignment = Dorlator.WebControls.Alignment.Right;
				    control = doubleVal;
				    break;

			    case CtrlTypeEnum.CtrlDate:
				    Dorlator.WebControls.CCDatePicker date = new Dorlator.WebControls.CCDatePicker();
				    date.ReadOnly = bReadOnly;
				    date.DateFormat = "dd-MM-yyyy";				    
				    date.Width = 200;
				    control = date;
				    break;

			    case CtrlTypeEnum.CtrlDateTime:
				    Dorlator.WebControls.CCDateTimeTextBox datetime = new Dorlator.WebControls.CCDateTimeTextBox();
				    // This kind is always read-only, whatever bCanEditValue was. The ReadOnly
				    // setter leaves it so.
				    datetime.ReadOnly = true;
				    datetime.Width = 200;
				    control = datetime;
				    break;

			    case CtrlTypeEnum.CtrlCombo:
				    System.Web.UI.WebControls.DropDownList combo = new DropDownList();
				    combo.Width = 200;
                    // Lists and check boxes are disabled instead of being made read-only.
                    combo.Enabled = !bReadOnly;
				    control = combo;
				    break;

                case CtrlTypeEnum.CtrlComboRad:
                    Telerik.Web.UI.RadComboBox RadCombo = new Telerik.Web.UI.RadComboBox();
                    RadCombo.Width = 200;
                    RadCombo.Enabled = !bReadOnly;
                    RadCombo.MarkFirstMatch = true;
                    control = RadCombo;
                    break;


			    case CtrlTypeEnum.CtrlCheckBox:
				    CheckBox chbox = new CheckBox();
				    chbox.Enabled = !bReadOnly;
                    // The check box carries the label as its own caption, which is why no label
                    // row was added for it.
                    chbox.Text = m_LabelText;
				    control = chbox;

				    break;
		    } // switch

            // Any kind without a case above leaves control null, so this line throws.
            control.ID = sID;
		    control.EnableViewState = true;	        

		    // The input gets its own single-cell row, tracked in m_rows with the others.
		    TableRow row = new TableRow();
		    TableCell cell3 = new TableCell();
		    cell3.Controls.Add(control);
		    row.Cells.Add(cell3);
		    m_rows.Add(row);
		    tbControls.Rows.Add(row);
		    
	    }

		public bool Visible
		{
			get
			{
				// Reports only the input's state; the setter changes the rows together with it.
				return control.Visible;
			}

			set
			{
				bool bVisibility = value;
				control.Visible = bVisibility;

				foreach (TableRow tableRow in m_rows)
				{
					tableRow.Visible = bVisibility;
				}
			}
		}

		public bool ReadOnly
		{
			get
			{
				return bReadOnly;
			}
			set
			{
				bReadOnly = value;
				// Changes only bReadOnly, so CanEdit keeps the value it had from construction.
				switch (eCtrlType)
				{
					case CtrlTypeEnum.CtrlText:
						((Dorlator.WebControls.CCDefaultTextBox)control).ReadOnly = bReadOnly;
						break;

					case CtrlTypeEnum.CtrlInteger:
						((Dorlator.WebControls.CCDefaultTextBox)control).ReadOnly = bReadOnly;
						break;

					case CtrlTypeEnum.CtrlFloat:
						((Dorlator.WebControls.CCDefaultTextBox)control).ReadOnly = bReadOnly;
						break;

					case CtrlTypeEnum.CtrlDate:
						((Dorlator.WebControls.CCDatePicker)control).Enabled = !bReadOnly;
						break;              

					case CtrlTypeEnum.CtrlCombo:
						((System.Web.UI.WebControls.DropDownList)control).Enabled = ! bReadOnly;
						break;
                    case CtrlTypeEnum.CtrlComboRad:
                        ((Telerik.Web.UI.RadComboBox)control).Enabled = !bReadOnly;
                        break;
					case CtrlTypeEnum.CtrlCheckBox:
						((CheckBox)control).Enabled = !bReadOnly;
						break;
					case CtrlTypeEnum.CtrlDateTime:
						break;
					// Any kind without a case of its own is treated as a CCDefaultTextBox here.
					default:
						((Dorlator.WebControls.CCDefaultTextBox)control).ReadOnly = bReadOnly;
						break;
				}
			}
		} // readonly

		public bool CanEdit
		{
			get
			{
				return bCanEdit;
			}
		}

		public string DefaultValue
		{
			get
			{
				return m_DefaultValue;
			}
			set
			{
				m_DefaultValue = value;
				// Only the text box kinds show a default value; for the other kinds it is merely
				// stored.
				switch (eCtrlType)
				{
					case CtrlTypeEnum.CtrlText:
						((Dorlator.WebControls.CCDefaultTextBox)control).DefaultValue = m_DefaultValue;
						break;
					case CtrlTypeEnum.CtrlInteger:
						((Dorlator.WebControls.CCDefaultTextBox)control).DefaultValue = m_DefaultValue;
						break;
					case CtrlTypeEnum.CtrlFloat:
						((Dorlator.WebControls.CCDefaultTextBox)control).DefaultValue = m_DefaultValue;
						break;
					case CtrlTypeEnum.CtrlDate:
					case CtrlTypeEnum.CtrlCombo:
					case CtrlTypeEnum.CtrlComboRad:
					case CtrlTypeEnum.CtrlCheckBox:
					case CtrlTypeEnum.CtrlDateTime:
						break;
					default:
						((Dorlator.WebControls.CCDefaultTextBox)control).DefaultValue = m_DefaultValue;
						break;
				}
			}	
		} // Default

		
		public bool TriggerClientUpdate
		{
			get
			{
				return bTriggerClientUpdate;
			}
			set
			{
				bTriggerClientUpdate = value;
				// Setting false adds nothing and does not remove attributes added earlier. On
				// change, the text-like kinds and the plain list call the page script FieldUpdated
				// with the field name, the element id and the value.
				if (bTriggerClientUpdate)
				{
					switch (eCtrlType)
					{
						case CtrlTypeEnum.CtrlText:
							((Dorlator.WebControls.CCDefaultTextBox)control).Attributes.Add("FieldName", FieldName);
                            ((Dorlator.WebControls.CCDefaultTextBox)control).TextBox.Attributes.Add("onchange", "FieldUpdated('" + FieldName + "', this.id, this.value)");
							break;

						case CtrlTypeEnum.CtrlInteger:
							((Dorlator.WebControls.CCDefaultTextBox)control).Attributes.Add("FieldName", FieldName);
                            ((Dorlator.WebControls.CCDefaultTextBox)control).TextBox.Attributes.Add("onchange", "FieldUpdated('" + FieldName + "', this.id, this.value)");
							break;

						case CtrlTypeEnum.CtrlFloat:
							((Dorlator.WebControls.CCDefaultTextBox)control).Attributes.Add("FieldName", FieldName);
                            ((Dorlator.WebControls.CCDefaultTextBox)control).TextBox.Attributes.Add("onchange", "FieldUpdated('" + FieldName + "', this.id, this.value)");
							break;

						case CtrlTypeEnum.CtrlDate:
							break;
						
						case CtrlTypeEnum.CtrlCombo:
							((DropDownList)control).Attributes.Add("FieldName", FieldName);
                            ((DropDownList)control).Attributes.Add("onchange", "FieldUpdated('" + FieldName + "', this.id, this.value)");
							break;

						case CtrlTypeEnum.CtrlDateTime:
							break;

                        // The rad combo box reports through named client-side handlers instead.
                        // Its FieldName attribute has spaces turned into underscores, so "Due
                        // Date" becomes "Due_Date".
                        case CtrlTypeEnum.CtrlComboRad:
		
                            ((Telerik.Web.UI.RadComboBox)control).Attributes.Add("FieldName", FieldName.Replace(" ","_"));
                            ((Telerik.Web.UI.RadComboBox)control).OnClientSelectedIndexChanged="OnClientSelectedIndexChanged";
                            ((Telerik.Web.UI.RadComboBox)control).OnClientDropDownOpening = "OnClientDropDownOpening";
                            break;

						// Check boxes fire on click and pass "true" or "false" from
						// checked.toString().
						case CtrlTypeEnum.CtrlCheckBox:
							((CheckBox)control).InputAttributes.Add("FieldName", FieldName);
							((CheckBox)control).InputAttributes.Add("onclick", "FieldUpdated('" + FieldName + "', this.id, this.checked.toString())");
							break;
					}
				}
			}
		}

		public string CheckTrue
		{
			get
			{
				return sCheckBoxTrue;
			}
			set
			{
				sCheckBoxTrue = value;
				switch (eCtrlType)
				{
					case CtrlTypeEnum.CtrlText:
						break;

					case CtrlTypeEnum.CtrlInteger:
						break;

					case CtrlTypeEnum.CtrlFloat:
						break;

					case CtrlTypeEnum.CtrlDate:
						break;
						
					case CtrlTypeEnum.CtrlCombo:
						break;

					case CtrlTypeEnum.CtrlDateTime:
						break;

                    case CtrlTypeEnum.CtrlComboRad:
                        break;

					// Only check boxes expose the mapped value to the client; the other kinds just
					// keep it in the field.
					case CtrlTypeEnum.CtrlCheckBox:
						((CheckBox)control).InputAttributes.Add("CheckValueTrue", sCheckBoxTrue);
						break;
				}
			}
		} // checktrue

		public string CheckFalse
		{
			get
			{
				return sCheckBoxFalse;
			}

			set
			{
				sCheckBoxFalse = value;
				switch (eCtrlType)
				{
					case CtrlTypeEnum.CtrlText:
						break;

					case CtrlTypeEnum.CtrlInteger:
						break;

					case CtrlTypeEnum.CtrlFloat:
						break;

					case CtrlTypeEnum.CtrlDate:
						break;
						
					case CtrlTypeEnum.CtrlCombo:
						break;                    

					case CtrlTypeEnum.CtrlDateTime:
						break;

                    case CtrlTypeEnum.CtrlComboRad:
                        break;

					// Like CheckTrue, this reaches the client only for check boxes.
					case CtrlTypeEnum.CtrlCheckBox:
						((CheckBox)control).InputAttributes.Add("CheckValueFalse", sCheckBoxFalse);
						break;
				}
			}
		} // checkfalse

		
		public string Value
		{
			get
			{
				// Each kind returns its content in its own form: the list's selected value, the
				// rad combo's text, dates as shown below, a check box's mapped string, and the
				// text box content for any other kind.
				switch (eCtrlType)
				{
					case CtrlTypeEnum.CtrlCombo:
						System.Web.UI.WebControls.DropDownList cbxCtrl = (System.Web.UI.WebControls.DropDownList)control;
						return cbxCtrl.SelectedValue;

                    case CtrlTypeEnum.CtrlComboRad:
                        Telerik.Web.UI.RadComboBox cbxCtrlRad = (Telerik.Web.UI.RadComboBox)control;
                        // This is the text, not the selected item's value, so free-typed entries
                        // come back too.
                        return cbxCtrlRad.Text;

					case CtrlTypeEnum.CtrlDate:
						if (((Dorlator.WebControls.CCDatePicker)control).Text == "")
						{
							return "";
						}
						// Output is dd-MM-yyyy, for example 5 March 2024 gives "05-03-2024". The
						// setter reads this form back as it is, whatever the current culture.
						DateTime temp = ((Dorlator.WebControls.CCDatePicker)control).GetDate();					 
						return temp.ToString("dd-MM-yyyy");

					case CtrlTypeEnum.CtrlDateTime:
						if (((Dorlator.WebControls.CCDateTimeTextBox)control).Text == "")
						{
							return "";
						}
						// Uses the current culture's default format, which the setter reads back
						// with DateTime.Parse in the same culture.
						return ((Dorlator.WebControls.CCDateTimeTextBox)control).GetDateTime().ToString();

					case CtrlTypeEnum.CtrlCheckBox:
						if (((CheckBox)control).Checked == true)
						{
							// With CheckTrue "Y" and CheckFalse "N", a ticked box reads "Y" and an
							// unticked one "N".
							return sCheckBoxTrue;
						}
						else
						{
							return sCheckBoxFalse;
						}

					default:
						return ((Dorlator.WebControls.CCDefaultTextBox)control).Text;
				}
			}

			set
			{
				string sValue = value;
				switch (eCtrlType)
				{
					case CtrlTypeEnum.CtrlCombo:
						System.Web.UI.WebControls.DropDownList cbxCtrl = (System.Web.UI.WebControls.DropDownList)control;						
						// When no item has this value, the break leaves the previous selection
						// unchanged and reports no error.
						System.Web.UI.WebControls.ListItem item = cbxCtrl.Items.FindByValue(sValue);

						if (item != null)
						{
							int iIndex = cbxCtrl.Items.IndexOf(item);
							if (iIndex >= 0)
							{
								cbxCtrl.SelectedIndex = iIndex;
								return;
							}
						}
						break;

                     case CtrlTypeEnum.CtrlComboRad:
						Telerik.Web.UI.RadComboBox radcbxCtrl = (Telerik.Web.UI.RadComboBox)control;
						// Unlike the plain list, an unknown value is kept as free text, while a
						// known one also selects its item.
						Telerik.Web.UI.RadComboBoxItem itemRad = radcbxCtrl.FindItemByValue (sValue);                        

						if (itemRad != null)
						{
                            radcbxCtrl.Text = sValue;
							int iIndex = radcbxCtrl.Items.IndexOf(itemRad);
							if (iIndex >= 0)
							{
								radcbxCtrl.SelectedIndex = iIndex;
								return;
							}
						}
                        else
                        {
                            radcbxCtrl.Text = sValue;
                            return;
                        }

						break;

					case CtrlTypeEnum.CtrlDate:
						if (sValue == "")
						{
							((Dorlator.WebControls.CCDatePicker)control).Text = "";
							return;
						}

						// The getter's own dd-MM-yyyy form first, any other date in the current culture.
						DateTime temp;
						// DateTime.Parse throws FormatException for text that neither form
						// accepts, and the setter lets that propagate.
						if (!DateTime.TryParseExact(sValue, "dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out temp))
							temp = DateTime.Parse(sValue);
						((Dorlator.WebControls.CCDatePicker)control).SetDate(temp);
						return;

					case CtrlTypeEnum.CtrlDateTime:
						// An empty string clears the box. Anything else goes through
						// DateTime.Parse in the current culture and throws if the text cannot be
						// read.
						if (sValue == "")
						{
							((Dorlator.WebControls.CCDateTimeTextBox)control).Text = "";
							return;
						}

						((Dorlator.WebControls.CCDateTimeTextBox)control).SetDateTime(DateTime.Parse(sValue));
						return;

					case CtrlTypeEnum.CtrlCheckBox:
						// The comparison ignores case, and any other value, CheckFalse included,
						// unticks the box. With CheckTrue "Y", "y" ticks it and "N" or "" unticks
						// it.
						if (sCheckBoxTrue.Equals(sValue, StringComparison.CurrentCultureIgnoreCase) == true)
						{
							((CheckBox)control).Checked = true;
						}
						else
						{
							((CheckBox)control).Checked = false;
						}
						return;
					default:
						((Dorlator.WebControls.CCDefaultTextBox)control).Text = sValue;
						break;
				}
			}
		}

		public string LabelText
		{
			get
			{
				// Kinds other than check box return the live label text, which can differ from
				// m_LabelText if the label was changed directly.
				if (label != null)
				{
					return label.Text;
				}
				else
				{
					return m_LabelText;
				}
			}
			set
			{
				m_LabelText = value;
				if (label != null)
				{
					label.Text = value;
				}

				if (eCtrlType == CtrlTypeEnum.CtrlCheckBox)
				{
					if (control != null)
					{
						((CheckBox)control).Text = value;
					}
				}			
			}
		} // labeltext

		/// <summary>
		/// The 1-pixel spacer row placed above each field.
		/// </summary>
		private void AddDummyRow(ref Table tbControls)
		{
			TableRow row1 = new TableRow();
			TableCell cell1 = new TableCell();
			cell1.Height = 1;
			row1.Height = 1;

			row1.Cells.Add(cell1);
			tbControls.Rows.Add(row1);
			m_rows.Add(row1);
		}

		private void AddLabel(string sFieldname, string sID, ref Table tbControls)
		{
			TableRow row2 = new TableRow();
			TableCell cell2 = new TableCell();
			label = new Label();
			// The label's ID is the control ID with "lbl" in front, so "Amount" gives "lblAmount".
			label.ID = "lbl" + sID;
			label.Text = sFieldname;
			cell2.Controls.Add(label);
			row2.Cells.Add(cell2);
			tbControls.Rows.Add(row2);
			m_rows.Add(row2);
		}

		static public string VirtualPath
		{
			get
			{
				// The path is normalised to start and end with a slash, so "/app" becomes "/app/"
				// and "Images" can be appended directly.
				string sTemp = HttpRuntime.AppDomainAppVirtualPath;
				if (!sTemp.StartsWith("/"))
				{
					sTemp = "/" + sTemp;
				}
				if (!sTemp.EndsWith("/"))
				{
					sTemp += "/";
				}
				return sTemp;
			}
		} // virtualpath

		internal bool IsChecked()
		{
			// Compares the mapped value, not the box state. If CheckTrue and CheckFalse are equal,
			// for example both left empty, an unticked box also counts as checked.
			if (eCtrlType == CtrlTypeEnum.CtrlCheckBox)
			{
				if (Value == CheckTrue)
				{
					return true;
				}
			}
			return false;
		}
	}
}
