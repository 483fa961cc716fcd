/*
 * Builds strings of client-side JavaScript and HTML that a page writes into its output. Caller
 * text placed inside script string literals is escaped with JavaScriptStringEncode, but the public
 * fields and some arguments go into the script as they are, so they must already be valid
 * JavaScript. The timeout script keeps its own countdown in the browser and redirects when it runs
 * out. ReloadParent and RedirectParent are meant to run inside a dialog opened by Dialog, acting
 * on the window passed to it as dialogArguments.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace TopMenu
{
	public class JavaScripts : WebControl
	{
		public string DisplayFrom;
		public string WidthDiff;
		public string WidthDiffIncPadding;
		public string DivPositionLeft;
		public string DivPositionTop;
		public string DivWidth;
		public string DivWidthPadding;
		public string DivBorder;
		public string SpanBGCOLOR;
		public string DisplayText;
		public string externaldialogpagename;
		public bool	s;
		public bool	inlineProgressbar;
		/// <summary>
		/// DivWidth and DivWidthPadding are built here from WidthDiff and WidthDiffIncPadding, so
		/// changing those two later does not change them.
		/// </summary>
		public JavaScripts()
		{
			DisplayFrom = "125";	//Van wanneer progresbar weergeven 10 vd 300(5 min)
			WidthDiff = "202";
			WidthDiffIncPadding = "206";
			DivPositionLeft = "770px";
			DivPositionTop = "55px";
			DivWidth = WidthDiff+"px";
			DivWidthPadding = WidthDiffIncPadding+"px";
			DivBorder = "1px blue solid";
			SpanBGCOLOR = "blue";
		}
        /// <summary>
        /// ScriptTimeout is read as a number, divided by ten and rounded, e.g. "3000" becomes 300
        /// and "25" becomes 2, because Math.Round rounds halves to even; a non-numeric value makes
        /// double.Parse throw. When inline is false, externaldialogpagename goes unquoted into the
        /// showModalDialog call, so it must be a JavaScript expression rather than a plain URL.
        /// </summary>
        private string TimeOutProgressbar (string  ScriptTimeout,string Applicationpath,string RedirectPageParam,string externaldialogpagename,bool inline,bool showprogressbar )
		{
			string s = "";
			double a = Math.Round(double.Parse(ScriptTimeout)/10);
			ScriptTimeout = a.ToString();
			s = "<script language=\"javascript\">";
			s = s + System.Environment.NewLine +"var ScriptTimeout		=\""+ScriptTimeout+"\";"; 
			s = s + System.Environment.NewLine +"var Applicationpath		=\""+HttpUtility.JavaScriptStringEncode(Applicationpath)+"\";"; 
			// DisplayFrom, WidthDiff and WidthDiffIncPadding are written without quotes, so they
			// must hold numbers; the other style fields go in as quoted strings without escaping.
			s = s + System.Environment.NewLine +"var DisplayFrom			="+DisplayFrom+";"; 
			s = s + System.Environment.NewLine +"var WidthDiff			="+this.WidthDiff+";  "; 
			s = s + System.Environment.NewLine +"var WidthDiffIncPadding	="+WidthDiffIncPadding+";  "; 
			s = s + System.Environment.NewLine +"var countDownTime		=ScriptTimeout+1;"; 
			s = s + System.Environment.NewLine +"var DivPositionLeft		=\""+DivPositionLeft+"\";"; 
			s = s + System.Environment.NewLine +"var DivPositionTop		=\""+DivPositionTop+"\";"; 
			s = s + System.Environment.NewLine +"var DivWidth				=\""+WidthDiff+"px\";"; 
			s = s + System.Environment.NewLine +"var DivWidthPadding		=\""+WidthDiffIncPadding+"px\";"; 
			s = s + System.Environment.NewLine +"var DivBorder			=\""+DivBorder+"\";"; 
			s = s + System.Environment.NewLine +"var SpanBGCOLOR			=\""+SpanBGCOLOR+"\";"; 
			s = s + System.Environment.NewLine +"var RedirectPage			=\""+HttpUtility.JavaScriptStringEncode(RedirectPageParam)+"\";"; 
			s = s + System.Environment.NewLine +"var showprogressbar		="+ showprogressbar.ToString().ToLower() +";"; 
			s = s + System.Environment.NewLine;

			s = s + System.Environment.NewLine +"function countDown(){";
			s = s + System.Environment.NewLine +"	countDownTime--;"; 
			s = s + System.Environment.NewLine +"	countDownTimeMinute=Math.floor(countDownTime/60);"; 
			s = s + System.Environment.NewLine +"	//4=2x2 pixels padding"; 
			// The bar width scales with the ticks left: with the defaults 202 and 125, at 125
			// ticks it is about 202 (full) and at 60 about 97.
			s = s + System.Environment.NewLine +"	countTXT=(countDownTime*(WidthDiff/DisplayFrom));"; 
			s = s + System.Environment.NewLine +"	"; 
			s = s + System.Environment.NewLine;

			// Once the count reaches DisplayFrom the bar or dialog is shown; setting
			// showprogressbar stops this from repeating on later ticks, and passing true from C#
			// means this branch never runs.
			s = s + System.Environment.NewLine +"	if (countDownTime <=DisplayFrom && showprogressbar==false){"; 
			s = s + System.Environment.NewLine +"		//Weergeven vanaf 5 minuten voor einde."; 
			s = s + System.Environment.NewLine +"		showprogressbar=true;"; 
			if (!inline)
			{
				s = s + System.Environment.NewLine +"		window.showModalDialog("+externaldialogpagename+",window,\"status:0;help:0;resize:0;dialogWidth:218px;dialogHeight:30px;\");";
			}
			else
			{
				s = s + System.Environment.NewLine +"		document.getElementById('progressdiv').style.visibility=\"visible\";"; 
			}
			s = s + System.Environment.NewLine +"	}"; 
			s = s + System.Environment.NewLine;

			// At one tick or less the browser goes to RedirectPage, and the return skips
			// rescheduling, so the countdown stops.
			s = s + System.Environment.NewLine +"	if (countDownTime <=1){"; 
			s = s + System.Environment.NewLine +"		countDownTime=ScriptTimeout;"; 
			s = s + System.Environment.NewLine +"		//clearTimeout(counter)"; 	
			s = s + System.Environment.NewLine +"		self.location.href=RedirectPage;";
			s = s + System.Environment.NewLine +"		return"; 
			s = s + System.Environment.NewLine +"	}"; 
			s = s + System.Environment.NewLine;

			s = s + System.Environment.NewLine +"	//document.all.Progressbar.innerText = countDownTime;"; 
			// Progressbar and ProgressText exist only after startit has written its markup, which
			// is why startit writes first and then calls countDown.
			s = s + System.Environment.NewLine +"	document.getElementById('Progressbar').style.width=countTXT;"; 
			s = s + System.Environment.NewLine +"	if(countDownTimeMinute==0){"; 
			s = s + System.Environment.NewLine +"		document.all.ProgressText.innerText = \"Uw sessie verloopt binnen 1 minuut\";"; 
			s = s + System.Environment.NewLine +"	}else{"; 
			s = s + System.Environment.NewLine +"		if(countDownTimeMinute==1){"; 
			s = s + System.Environment.NewLine +"			document.all.ProgressText.innerText = \"Uw sessie verloopt over 1 minuut\";"; 
			s = s + System.Environment.NewLine +"		}else{"; 
			s = s + System.Environment.NewLine +"			document.all.ProgressText.innerText = \"Uw sessie verloopt over \"+countDownTimeMinute+\" minuten\";"; 
			s = s + System.Environment.NewLine +"		}"; 
			s = s + System.Environment.NewLine +"	}"; 
			// Each tick reschedules itself one second later; this drives the whole countdown.
			s = s + System.Environment.NewLine +"	counter=setTimeout(\"countDown()\", 1000);"; 
			s = s + System.Environment.NewLine;
			
			s = s + System.Environment.NewLine +"}"; 
			s = s + System.Environment.NewLine;
			
			// startit runs as soon as the script is parsed and uses document.write, so the
			// returned string has to be written into the page while it loads.
			s = s + System.Environment.NewLine +"function startit(){"; 
			s = s + System.Environment.NewLine +"	if (document.all||document.getElementById)"; 
			s = s + System.Environment.NewLine +"		document.write('<div id=\"progressdiv\" style=\"font-size:10px;font-family:verdana;border-width:0px;visibility:hidden;\"><div id=\"innerdiv\" style=\"overflow:hidden;padding:1px;width:'+DivWidthPadding+';border:'+DivBorder+';height:18px;\"><div id=\"Progressbar\" style=\"position:relative;left:1px;top:1px;background-color:'+SpanBGCOLOR+';width:100%;\"></div><div id=\"ProgressText\" style=\"position:relative;left:1px;top:-12px;width:100%;\">nog x minuten</div></div></div>')"; 
			s = s + System.Environment.NewLine +"	countDown()"; 
			s = s + System.Environment.NewLine +"}"; 
			s = s + System.Environment.NewLine;
			
			s = s + System.Environment.NewLine +"//if (document.all||document.getElementById)"; 
			s = s + System.Environment.NewLine +"	startit()"; 
			s = s + System.Environment.NewLine +"//else"; 
			s = s + System.Environment.NewLine +"//	window.onload=startit"; 
			s = s + System.Environment.NewLine +"</SCRIPT>"; 

			return s;
		}
		/// <summary>
		/// Inline form: the bar is shown in the page and no dialog page is used.
		/// </summary>
		public string TimeOutProgressbar (string ScriptTimeout,string Applicationpath,string RedirectPageParam,bool showprogressbar)
		{
			return TimeOutProgressbar(ScriptTimeout,Applicationpath,RedirectPageParam,"",true,showprogressbar);
		}
		public string TimeOutProgressbar (string ScriptTimeout,string Applicationpath,string RedirectPageParam,string externaldialogpagename,bool showprogressbar)
		{
			// An empty name falls back to a JavaScript expression built from the script's
			// Applicationpath variable, which is why the default is written as code rather than as
			// a URL.
			if (externaldialogpagename=="")
			{
				externaldialogpagename="Applicationpath+\"authentification/timeoutdialog.aspx?path=\"+Applicationpath";
			}
			return TimeOutProgressbar(ScriptTimeout,Applicationpath,RedirectPageParam,externaldialogpagename,false,showprogressbar);
		}

		/// <summary>
		/// The functions post back to a control with ID MenuControl1 with an argument such as
		/// arg_save and write a message into MenuControl1_lblMenuMsg, so the page needs both.
		/// </summary>
		public string topmenu_action_script()
		{
			string c="";
			c = "	<script language='javascript'>"; 
			c = c + "function deletefu(verwijdertext){if (confirm('Weet u zeker dat u ' + verwijdertext + ' wilt verwijderen.')){	__doPostBack('MenuControl1','arg_delete');}}";
			c = c + "function doback(){MenuControl1_lblMenuMsg.innerText = 'Even geduld a.u.b...u gaat terug naar vorig scherm.';__doPostBack('MenuControl1','arg_back');}";
			c = c + "function dorefresh(){MenuControl1_lblMenuMsg.innerText = 'Even geduld a.u.b... gegevens worden opnieuw opgehaald.';	__doPostBack('MenuControl1','arg_refresh');}";
			c = c + "function dosave(){MenuControl1_lblMenuMsg.innerText = 'Even geduld a.u.b... bezig gegevens te bewaren.';__doPostBack('MenuControl1','arg_save');}";
			c = c + "function dosaveback(){MenuControl1_lblMenuMsg.innerText = 'Even geduld a.u.b.....';__doPostBack('MenuControl1','arg_saveback');}";
			c = c +"</script>";
			return c;
	
			
		}
		/// <summary>
		/// item is inserted as it stands as a JavaScript name; these functions only set its Text
		/// and do not post back.
		/// </summary>
		public string menu_action_script(string item)
		{
			string c="";
			c = "	<script language='javascript'>"; 
			// The caller's default action goes on when the delete is confirmed and is cancelled
			// otherwise.
			c = c + "function deletefu(verwijdertext){if (confirm('Weet u zeker dat u ' + verwijdertext + ' wilt verwijderen.')){ return true;} event.returnValue=false; event.cancel = true; return false;}\n";
			
			c = c + "function doback(){"+item+".Text = 'Even geduld a.u.b...u gaat terug naar vorig scherm.';}\n";
			c = c + "function dorefresh(){"+item+".Text = 'Even geduld a.u.b... gegevens worden opnieuw opgehaald.';}\n";
			c = c + "function dosave(){"+item+".Text = 'Even geduld a.u.b... bezig gegevens te bewaren.';}\n";
			c = c + "function dosaveback(){"+item+".Text = 'Even geduld a.u.b.....';}\n";
			c = c +"</script>";
			return c;
	
			
		}
		/// <summary>
		/// The title is escaped so quotes or line breaks in it cannot end the string literal.
		/// </summary>
		public string pageTitle(string title)
		{
			return "\r\n<script type=\"text/javascript\">\r\n\tfunction changeTitle(pagetitle){\r\n\tdocument.title = pagetitle;\r\n\t}\r\n\tchangeTitle(\""+HttpUtility.JavaScriptStringEncode(title)+"\");\r\n</script>\r\n";
		}

		/// <summary>
		/// ShowWait and ShowMenuWait use different element IDs and function names, so both can be
		/// on one page; each div stays hidden until its Show function runs.
		/// </summary>
		public string ShowWait()
		{
			return "\r\n<div id=\"WachtenAUB\" class=\"wait\" style=\"filter:alpha(opacity=60,style=0); background-color:Maroon; color:White; font-size: 14px; position: absolute; z-order: 3; top: 2px; right: 2px; visibility: hidden; z-index: 3; font-family: Verdana, Arial, Helvetica, sans-serif;\">&nbsp;Even wachten aub...&nbsp;</div><script type=\"text/javascript\">\r\n\tfunction ShowWait(){\r\n\tdocument.getElementById(\"WachtenAUB\").style.visibility=\"visible\";}\r\n\tfunction HideWait(){\r\n\tdocument.getElementById(\"WachtenAUB\").style.visibility=\"hidden\";}\r\n</script>\r\n";
		}

		public string ShowMenuWait()
		{
			return "\r\n<div id=\"MenuWachtenAUB\" class=\"wait\" style=\"filter:alpha(opacity=60,style=0); background-color:Maroon; color:White; font-size: 14px; position: absolute; z-order: 3; top: 2px; right: 2px; visibility: hidden; z-index: 3; font-family: Verdana, Arial, Helvetica, sans-serif;\">&nbsp;Even wachten aub...&nbsp;</div><script type=\"text/javascript\">\r\n\tfunction ShowMenuWait(){\r\n\tdocument.getElementById(\"MenuWachtenAUB\").style.visibility=\"visible\";}\r\n\tfunction HideMenuWait(){\r\n\tdocument.getElementById(\"MenuWachtenAUB\").style.visibility=\"hidden\";}\r\n</script>\r\n";
		}
		/// <summary>
		/// The context menu is blocked wherever this runs; the right-button handler is attached
		/// only where document.all exists without getElementById.
		/// </summary>
		public string DisableRightMouse()
		{
			return "\r\n<script type=\"text/javascript\">\r\nfunction clickIE4(){\r\n	if (event.button==2){\r\n		return false;\r\n}}\r\nif (document.all&&!document.getElementById){\r\n	document.onmousedown=clickIE4;\r\n}\r\ndocument.oncontextmenu=new Function(\"return false\")\r\n</script>\r\n";
		}

		/// <summary>
		/// Posts the page back as soon as the script is reached, naming btn as the event target
		/// with an empty argument.
		/// </summary>
		public string doPostBack(string btn)
		{
			return " <script> javascript:__doPostBack('"+HttpUtility.JavaScriptStringEncode(btn)+"','');</script>";
		}

		/// <summary>
		/// dialogArguments must be the opener window, as Dialog passes in its non-ReturnValue
		/// branches; assigning its location to itself reloads it before the dialog closes.
		/// </summary>
		public string  ReloadParent()
		{
			return "<Script> window.returnValue='ja';window.dialogArguments.location = window.dialogArguments.location; window.close(); </script>";
		}

		/// <summary>
		/// Like ReloadParent, but sends the opener to url.
		/// </summary>
		public string RedirectParent(string url)
		{
			return  "<Script> window.returnValue='ja';window.dialogArguments.location = '"+HttpUtility.JavaScriptStringEncode(url)+"'; window.close(); </script>";
		}
	
		/// <summary>
		/// Only text reaches the browser, escaped and shown with window.alert; both alert overloads
		/// end here.
		/// </summary>
		private string messageBox(string title, string text, string bgcolor, int width, int height)
		{
			// De code opbouwen, we gaan hieraan JavaScript en HTML toevoegen
			string message = "";
			
			text = HttpUtility.JavaScriptStringEncode(text);
			message = "\r\n<script type=\"text/javascript\">" + "\r\n";
			message = message + "window.alert('"+text+"');" + "\r\n";
			message = message + "</script>" ;
			message = message + "\r\n";
			
			
			// En de tekst teruggeven.
			return message;
		}
		public string alert(string title, string text)
		{
			return messageBox(title, text, "white", 300, 150);
		}
		public string alert(string title, string text, string bgcolor, int width, int height)
		{
			return messageBox(title, text, bgcolor, width, height);
		}
		
		private string YesNo(bool b)
		{
			if(b) { return "yes"; }
			return "no";
		}
		/// <summary>
		/// One dialog call is written: ReturnValue wins over Modeless, and only the ReturnValue
		/// branch passes null instead of window as the dialog argument.
		/// </summary>
		public string Dialog(string url,int width,int height,bool GoBack, bool ReturnValue, bool Scrollbars,bool Resizable, bool status, bool help, bool center, bool Modeless)
		{
			string s = "";
			// Eerst de JavaScript open-tag
			s = "\r\n<script language='javascript'>";
			// Vervolgens de daadwerkelijke aanroep
			s = s + "\r\n\t\t";
			url = HttpUtility.JavaScriptStringEncode(url);
			if (ReturnValue)
			{
				// The dialog's result becomes this window's return value.
				s = s + "window.returnValue = window.showModalDialog(\""+url+"\",null,\"dialogWidth:"+width.ToString()+"px;dialogHeight:"+height.ToString()+"px;scrollbars:"+ YesNo(Scrollbars)+";resizable:"+YesNo(Resizable)+";status:"+YesNo(status)+";help:"+YesNo(help)+";center:"+YesNo(center)+"\");";		
			}
			else if (Modeless)
			{
				s = s + "window.showModelessDialog(\""+url+"\",window,\"dialogWidth:"+width.ToString()+"px;dialogHeight:"+height.ToString()+"px;scrollbars:"+ YesNo(Scrollbars)+";resizable:"+YesNo(Resizable)+";status:"+YesNo(status)+";help:"+YesNo(help)+";center:"+YesNo(center)+"\");";		
			}
			else 
			{
				s = s + "window.showModalDialog(\""+url+"\",window,\"dialogWidth:"+width.ToString()+"px;dialogHeight:"+height.ToString()+"px;scrollbars:"+ YesNo(Scrollbars)+";resizable:"+YesNo(Resizable)+";status:"+YesNo(status)+";help:"+YesNo(help)+";center:"+YesNo(center)+"\");";		
			}
			// After a modal dialog history.go(-1) runs once it closes, since showModalDialog
			// blocks; after a modeless one it runs at once.
			if (GoBack)
			{
				s = s + "\r\n\tself.history.go(-1);";		
			}

			// Als laatste de JavaScript-afsluit tag
			s = s + "\r\n</script>";

			return s;
		}
	

		/// <summary>
		/// Opens DialogFile modeless, resizable and centered, without scrollbars and without going
		/// back.
		/// </summary>
		public string OpenInDialog(string DialogFile, string LocatiePaginaTeOpenen, string PaginaTitel, int width, int height)
		{
			// Title and page are URL encoded, so characters like & or # in them stay in their parameter.
			return Dialog(DialogFile+"?dialog_title="+HttpUtility.UrlEncode(PaginaTitel)+"&dialog_page="+HttpUtility.UrlEncode(LocatiePaginaTeOpenen),width,height,false, false,false, true, false ,false ,true ,true);
		}
		/// <summary>
		/// Hands title and page to the dialog through session state, so the request needs a
		/// session; Modeless is passed as true, so the dialog is modeless unless ReturnValue is
		/// set.
		/// </summary>
		public string OpenInDialog(string DialogFile, string LocatiePaginaTeOpenen, string PaginaTitel, int width, int height,bool GoBack, bool ReturnValue, bool Resizeable, bool status, bool help, bool center)
		{
			Context.Session["dialog_title"] = PaginaTitel;
			Context.Session["dialog_page"] = LocatiePaginaTeOpenen;

			return Dialog(DialogFile,width,height, GoBack, ReturnValue , false, Resizeable, status, help, center,true);
		}


	}
		
}
