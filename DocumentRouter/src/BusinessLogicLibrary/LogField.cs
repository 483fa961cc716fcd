/*
 * Holds one changed field's name with its value before and after, as a plain settable record whose
 * fields start as empty strings.
 */
using System.Security.Principal;
using System.Web;
using System.Web.UI;
using System.Xml.XPath;

using AuServerApi;

namespace BusinessLogicLibrary
{
	public class LogField
	{
		private string			fieldName = "";
		private string			oldValue = "";
		private string			newValue = "";

		public LogField()
		{
		}

		/// <summary>
		/// Stores the three arguments as given, so a null argument replaces the empty default with
		/// null.
		/// </summary>
		public LogField(string FieldName, string OldValue, string NewValue)
		{
			fieldName = FieldName;
			oldValue = OldValue;
			newValue = NewValue;
		}

		public string	FieldName
		{
			get{ return fieldName; }
			set{ fieldName = value; }
		}
	
		public string	OldValue
		{
			get{ return oldValue; }
			set{ oldValue = value; }
		}

		public string	NewValue
		{
			get{ return newValue; }
			set{ newValue = value; }
		}
	}
}
