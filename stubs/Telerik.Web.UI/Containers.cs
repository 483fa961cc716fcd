// Stand-in for the Telerik container controls: plain ASP.NET controls that render their children,
// and a window manager that gives the page a client radalert(text).
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    /// <summary>Gives the page the client function radalert(text), shown as a plain alert.</summary>
    public class RadWindowManager : WebControl
    {
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<script type=\"text/javascript\">function radalert(text) { alert(String(text).replace(/<br\\s*\\/?>/gi, \"\\n\")); }</script>");
        }
    }

    /// <summary>Styles nothing; the page's own stylesheet applies.</summary>
    public class RadFormDecorator : WebControl
    {
        protected override void Render(HtmlTextWriter writer)
        {
        }
    }

    /// <summary>Renders its children in a div; postbacks are plain full-page postbacks.</summary>
    public class RadAjaxPanel : Panel
    {
    }
}
