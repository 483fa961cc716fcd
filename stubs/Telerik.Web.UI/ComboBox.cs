// Stand-in for the Telerik combo box: a select list, or a text input with a list of suggestions
// when custom text is allowed. Items, text and selection are kept across postbacks, and the
// client handler names set in code are called from the element's events.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public enum RadComboBoxFilter
    {
        None,
        Contains,
        StartsWith
    }

    public class RadComboBoxItem
    {
        public RadComboBoxItem(string text) : this(text, "")
        {
        }

        public RadComboBoxItem(string text, string value)
        {
            Text = text;
            Value = value;
        }

        public string Text { get; set; }
        public string Value { get; set; }
    }

    public class RadComboBox : WebControl, IPostBackDataHandler
    {
        private List<RadComboBoxItem> items = new List<RadComboBoxItem>();

        public List<RadComboBoxItem> Items { get { return items; } }
        /// <summary>
        /// MarkFirstMatch and Filter are only stored in this stub and change neither rendering nor
        /// postback, while Telerik uses them to mark or filter items matching the typed text.
        /// </summary>
        public bool MarkFirstMatch { get; set; }
        public RadComboBoxFilter Filter { get; set; }
        public string OnClientSelectedIndexChanged { get; set; }
        public string OnClientDropDownOpening { get; set; }

        public bool AllowCustomText
        {
            get { return (bool)(ViewState["AllowCustomText"] ?? false); }
            set { ViewState["AllowCustomText"] = value; }
        }

        public string Text
        {
            get { return (string)ViewState["Text"] ?? ""; }
            set { ViewState["Text"] = value; }
        }

        public int SelectedIndex
        {
            get { return (int)(ViewState["SelectedIndex"] ?? -1); }
            set
            {
                ViewState["SelectedIndex"] = value;
                if (value >= 0 && value < items.Count)
                    Text = items[value].Text;
            }
        }

        public string SelectedValue
        {
            get { return SelectedIndex >= 0 && SelectedIndex < items.Count ? items[SelectedIndex].Value : ""; }
        }

        public RadComboBoxItem FindItemByValue(string value)
        {
            return items.Find(item => item.Value == value);
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return AllowCustomText ? HtmlTextWriterTag.Input : HtmlTextWriterTag.Select; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            if (AllowCustomText)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
                writer.AddAttribute(HtmlTextWriterAttribute.Value, Text);
                writer.AddAttribute("list", ClientID + "_Items");
            }
            if (!string.IsNullOrEmpty(OnClientSelectedIndexChanged))
                writer.AddAttribute(HtmlTextWriterAttribute.Onchange, OnClientSelectedIndexChanged + "(this, event)");
            if (!string.IsNullOrEmpty(OnClientDropDownOpening))
                writer.AddAttribute("onfocus", OnClientDropDownOpening + "(this, event)");
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (AllowCustomText)
                return;
            // Without a selected item, the item showing the combo's text is the selected one.
            int selected = SelectedIndex >= 0 ? SelectedIndex : items.FindIndex(item => item.Text == Text);
            for (int i = 0; i < items.Count; i++)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Value, items[i].Value);
                if (i == selected)
                    writer.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
                writer.RenderBeginTag(HtmlTextWriterTag.Option);
                writer.WriteEncodedText(items[i].Text);
                writer.RenderEndTag();
            }
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
            base.RenderEndTag(writer);
            if (!AllowCustomText)
                return;
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_Items");
            writer.RenderBeginTag("datalist");
            foreach (RadComboBoxItem item in items)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Value, item.Text);
                writer.RenderBeginTag(HtmlTextWriterTag.Option);
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string posted = postCollection[postDataKey];
            if (posted == null)
                return false;
            int before = SelectedIndex;
            int index = AllowCustomText ? items.FindIndex(item => item.Text == posted) : items.FindIndex(item => item.Value == posted);
            ViewState["SelectedIndex"] = index;
            Text = index >= 0 ? items[index].Text : (AllowCustomText ? posted : "");
            return index != before;
        }

        /// <summary>
        /// Raises no server event in this stub, unlike Telerik, which raises SelectedIndexChanged
        /// or TextChanged for a changed selection or text.
        /// </summary>
        public void RaisePostDataChangedEvent()
        {
        }

        protected override object SaveViewState()
        {
            var list = new List<string>();
            foreach (RadComboBoxItem item in items)
            {
                list.Add(item.Text);
                list.Add(item.Value);
            }
            return new Pair(base.SaveViewState(), list.ToArray());
        }

        protected override void LoadViewState(object savedState)
        {
            var pair = (Pair)savedState;
            base.LoadViewState(pair.First);
            string[] list = (string[])pair.Second;
            items.Clear();
            for (int i = 0; i + 1 < list.Length; i += 2)
                items.Add(new RadComboBoxItem(list[i], list[i + 1]));
        }
    }
}
