// Stand-in for the Telerik date pickers: a text input that posts back and is parsed into
// SelectedDate, kept only when it lies within MinDate and MaxDate.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI.Calendar
{
    public enum RecurringEvents
    {
        None,
        Today
    }
}

namespace Telerik.Web.UI
{
    using Telerik.Web.UI.Calendar;

    public class RadCalendarDay
    {
        private readonly Style itemStyle = new Style();
        public RecurringEvents Repeatable { get; set; }
        public Style ItemStyle { get { return itemStyle; } }
    }

    public class RadCalendar
    {
        private readonly List<RadCalendarDay> specialDays = new List<RadCalendarDay>();
        public List<RadCalendarDay> SpecialDays { get { return specialDays; } }
    }

    public class RadDatePicker : WebControl, IPostBackDataHandler
    {
        /// <summary>
        /// Special days are kept but never rendered, since this stub shows no popup calendar.
        /// </summary>
        private readonly RadCalendar calendar = new RadCalendar();

        public RadDatePicker() : base(HtmlTextWriterTag.Input)
        {
            MinDate = new DateTime(1980, 1, 1);
            MaxDate = new DateTime(2099, 12, 31);
            EnableTyping = true;
        }

        /// <summary>The format the date is shown and first parsed in.</summary>
        protected virtual string DateFormat { get { return "dd-MM-yyyy"; } }

        public RadCalendar Calendar { get { return calendar; } }
        public DateTime MinDate { get; set; }
        public DateTime MaxDate { get; set; }
        public bool EnableTyping { get; set; }

        public DateTime? SelectedDate
        {
            get { return (DateTime?)ViewState["SelectedDate"]; }
            set { ViewState["SelectedDate"] = value; }
        }

        public bool IsEmpty { get { return SelectedDate == null; } }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, SelectedDate == null ? "" : SelectedDate.Value.ToString(DateFormat, CultureInfo.InvariantCulture));
            if (!EnableTyping)
                writer.AddAttribute(HtmlTextWriterAttribute.ReadOnly, "readonly");
            base.AddAttributesToRender(writer);
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            DateTime? before = SelectedDate;
            string text = (postCollection[postDataKey] ?? "").Trim();
            DateTime date;
            if (text.Length == 0)
                SelectedDate = null;
            else if ((DateTime.TryParseExact(text, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                      || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
                     && date >= MinDate && date <= MaxDate)
                SelectedDate = date;
            return before != SelectedDate;
        }

        /// <summary>
        /// Raises no SelectedDateChanged in this stub, unlike Telerik's picker.
        /// </summary>
        public void RaisePostDataChangedEvent()
        {
        }
    }

    public class RadDateTimePicker : RadDatePicker
    {
        protected override string DateFormat { get { return "dd-MM-yyyy HH:mm"; } }
    }
}
