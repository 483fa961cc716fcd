/*
 * Static helpers that build the collapsible pane layout: a header table with a caption and a
 * toggle button (optionally with a check box), and a spacer row for pane content. Callers create
 * the ImageButton and attach its Click handler before passing it in. The helpers then set its ID,
 * tooltip, colour and alternate text and place it in the header row.
 */
using System.Web.UI.WebControls;
using System.Drawing;
using System.Web.UI.WebControls.WebParts;

namespace DocumentRouter
{
    public class PaneBuilder
    {
        public PaneBuilder()
        {
        }

        /// <summary>
        /// Builds one row of two full-width cells: the label on the left and the button
        /// right-aligned without wrapping. sHeaderText goes into Label.Text unencoded, so callers
        /// can pass markup such as an underlined access-key letter.
        /// </summary>
        public static void CreateHeader(ref Table tbHeader, string sHeaderText, string sHeaderTooltip, ref ImageButton imgbtn)
        {
            Label lblHeader = new Label();
            lblHeader.ID = "Header";
            lblHeader.Text = sHeaderText;
            lblHeader.ToolTip = sHeaderTooltip;         

            TableRow trtd;
            trtd = new TableRow();
            trtd.Width = new Unit("100%");

            TableCell td;
            td = new TableCell();
            td.Width = new Unit("100%");
            td.Controls.Add(lblHeader);
            trtd.Cells.Add(td);

            imgbtn.ID = "imgbtnID";
            imgbtn.ToolTip = "Inklappen / Uitklappen";
            // With CausesValidation off, the pane can be toggled without running the page's
            // validators.
            imgbtn.CausesValidation = false;
            imgbtn.EnableViewState = false;
            imgbtn.ForeColor = Color.FromArgb(156, 0, 89);
            imgbtn.AlternateText = "V";
            td = new TableCell();
            td.Width = new Unit("100%");
            td.Wrap = false;
            td.Controls.Add(imgbtn);
            td.HorizontalAlign = HorizontalAlign.Right;
            trtd.Cells.Add(td);

            tbHeader.Rows.Add(trtd);
            tbHeader.CssClass = "PaneHeader";
            tbHeader.Width = new Unit("100%");
        }

        /// <summary>
        /// Same layout as CreateHeader, with the check box rendered just before the button in the
        /// right-hand cell.
        /// </summary>
        public static void CreateHeaderWithCheckBox(ref Table tbHeader, string sHeaderText, string sHeaderTooltip, ref ImageButton imgbtn, ref CheckBox chk)
        {
            Label lblHeader = new Label();
            lblHeader.ID = "Header";
            lblHeader.Text = sHeaderText;
            lblHeader.ToolTip = sHeaderTooltip;

            TableRow trtd;
            trtd = new TableRow();
            trtd.Width = new Unit("100%");

            TableCell td;
            td = new TableCell();
            td.Width = new Unit("100%");
            td.Controls.Add(lblHeader);
            trtd.Cells.Add(td);

            imgbtn.ID = "imgbtnID";
            imgbtn.ToolTip = "Inklappen / Uitklappen";
            imgbtn.CausesValidation = false;
            imgbtn.EnableViewState = false;
            imgbtn.ForeColor = Color.FromArgb(156, 0, 89);
            imgbtn.AlternateText = "V";

            td = new TableCell();
            td.Width = new Unit("100%");
            td.Wrap = false;
            td.Controls.Add(chk);
            td.Controls.Add(imgbtn);

            td.HorizontalAlign = HorizontalAlign.Right;
            trtd.Cells.Add(td);

            tbHeader.Rows.Add(trtd);
            tbHeader.CssClass = "PaneHeader";
            tbHeader.Width = new Unit("100%");
        }

        /// <summary>
        /// Appends a 12-pixel row holding one empty cell, used as trailing space under pane
        /// content.
        /// </summary>
        public static void AddEmptyRow(ref Table tbContent)
        {
            TableRow tr;
            tr = new TableRow();
            TableCell td;
            td = new TableCell();
            td.Height = 12;
            td.Width = new Unit("100%");
            tr.Cells.Add(td);
            tr.Height = 12;
            tbContent.Rows.Add(tr);
        }
    }
}
