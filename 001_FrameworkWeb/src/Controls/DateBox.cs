/*
 * Renders a text box for dates held as dd-mm-yyyy text, optionally followed by a calendar icon
 * that opens a client-side calendar. Value converts between that text and DateTime, with
 * DateTime.MinValue standing for an empty box. In OnPreRender, the first instance on a page adds
 * the embedded script and stylesheet to the header, tracked through a per-thread page reference
 * that Render clears. Render then wires keypress and blur handlers and wraps the base text box
 * output in an HTML template.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Drawing;

namespace Cooperator.Framework.Web.Controls
{
    [DefaultProperty("Text")]
    [ValidationProperty("Text")]
    [ToolboxData("<{0}:DateBox runat=server></{0}:DateBox>")]
    [ParseChildren(false)]
    [ToolboxBitmap("DateBox.bmp")]
    public class DateBox : BaseControlBox
    {
        #region [TEMPLATE LAYOUT]

        /// <summary>
        /// Render fills in &lt;TEXTBOXCONTROL&gt;, &lt;FORMNAME&gt;.&lt;CONTROLNAME&gt; and
        /// &lt;CALENDARLINK&gt;. The handlers call timeoutId, timeoutDelay, calendarTimeout and
        /// g_Calendar, which the page's script must define, and the calendar format is fixed to
        /// dd-mm-yyyy to match the Value setter.
        /// </summary>
        private const string ControlTemplate = @"<div style=""vertical-align:middle; text-align: left;""><TEXTBOXCONTROL> <a href=""javascript: void(0);"" onmouseover=""if (timeoutId) clearTimeout(timeoutId);window.status='Mostrar calendario...';return true;"" onmouseout=""if (timeoutDelay) calendarTimeout();window.status='';"" onclick=""g_Calendar.show(event,'<FORMNAME>.<CONTROLNAME>',false,'dd-mm-yyyy'); return false;""><img src=""<CALENDARLINK>"" name=""imgCalendar"" width=""16"" height=""15"" border=""0"" alt=""Mostrar calendario."" style=""cursor: hand;"" ></a></div>";
        /// <summary>
        /// Designer variant, showing a plain icon with no handlers and no form reference.
        /// </summary>
        private const string DesignModeControlTemplate = @"<div style=""vertical-align:middle; text-align: left;""><TEXTBOXCONTROL> <img src=""<CALENDARLINK>"" width=""16"" height=""15"" border=""0""></div>";

        #endregion

        private bool _ShowCalendar = true;

        #region [PROPERTY DEFINITION]
        private const string ShowCalendarDesc = "Permite mostrar ó no el calendario en el control.";
        [Category("Behavior")]
        [Description(ShowCalendarDesc)]
        [DefaultValue(true)]
        public bool ShowCalendar
        {
            get { return _ShowCalendar; }
            set { _ShowCalendar = value; }
        }

        private const string MaxLengthDesc = "Cantidad maxima de caracteres.";
        [Category("Behavior")]
        [Description(MaxLengthDesc)]
        [DefaultValue(10)]
        public override int MaxLength
        {
            // Fixed at 10, the length of dd-mm-yyyy.
            get { return 10; }
        }

        private const string ValueDesc = "Permite asignar u obtener el valor del control.";
        [Bindable(true)]
        [Browsable(true)]
        [Description(ValueDesc)]
        public DateTime Value
        {
            get 
            {
                // An empty box maps to DateTime.MinValue, the same sentinel the setter treats as
                // null.
                if (string.IsNullOrEmpty(Text))
                    return DateTime.MinValue;
                DateTime Value;
                try
                {
                    // Reorders dd-mm-yyyy into yyyy-mm-dd by position, so "05-03-2021" becomes
                    // "2021-03-05". Text shorter than five characters makes Substring throw
                    // ArgumentOutOfRangeException, and bad parts throw FormatException; both yield
                    // MinValue.
                    Value = DateTime.Parse(base.Text.Substring(base.Text.Length - 4) + "-" + base.Text.Substring(3, 2) + "-" + base.Text.Substring(0, 2));
                }
                catch (Exception ex) when (ex is FormatException || ex is ArgumentOutOfRangeException)
                {
                    Value = DateTime.MinValue;
                }
                return Value;
            }
            set 
            {
                // MinValue means no date. It clears the box when AllowNull is set or in the
                // designer, and otherwise throws ArgumentNullException naming the ClientID.
                if (value == DateTime.MinValue)
                    if (base.AllowNull)
                        base.Text = "";
                    else if (this.DesignMode)
                        base.Text = "";
                    else
                        throw new ArgumentNullException(string.Format("El control '{0}' no acepta valores nulos.", this.ClientID));
                else
                {
                    // Left-pads with zeros and keeps the last two or four digits: day 5 gives
                    // "005" then "05", and year 2021 gives "00002021" then "2021". So 5 March 2021
                    // is stored as "05-03-2021", the layout the getter reads back.
                    string _Day = "00" + value.Day.ToString();
                    string _Month = "00" + value.Month.ToString();
                    string _Year = "0000" + value.Year.ToString();
                    StringBuilder _Date = new StringBuilder();
                    _Date.AppendFormat("{0}-{1}-{2}", _Day.Substring(_Day.Length - 2), _Month.Substring(_Month.Length - 2), _Year.Substring(_Year.Length - 4));
                    base.Text = _Date.ToString();
                }
            }
        }

        /// <summary>
        /// Overrides only the getter; assignments still go to the base setter, as the Value setter
        /// does.
        /// </summary>
        public override string Text
        {
            get { return base.Text; }
        }

        #endregion

        public DateBox()
            : base()
        {
            base.MaxLength = 10;
            this.Width = 76;
        }

        #region [INTERNAL METHODS]

        /// <summary>
        /// Page whose resources were last registered on this thread. It is set on registration, so
        /// only the first DateBox registers during a page's PreRender phase.
        /// </summary>
        [ThreadStatic]
        private static object _mypage;

        /// <summary>
        /// The key is not used; the check only compares the current Page with the remembered one.
        /// </summary>
        private bool IsClientScriptResourceRegistered(string key)
        {
            if (this.Page.Equals(_mypage))
                return true;
            else 
                return false;

        }

        private void RegisterClientScriptResource(string key, Type type, string resourceName)
        {
            _mypage = this.Page;
            Page.ClientScript.RegisterClientScriptResource(type, resourceName);
        }

        protected override void OnPreRender(EventArgs e)
        {
            if (!IsClientScriptResourceRegistered("NDSDateBox"))
            {
                RegisterClientScriptResource("NDSDateBox", typeof(DateBox), "Cooperator.Framework.Web.Controls.Resources.DateBox.js");
                // Puts the form's name into its attributes, the same name Render prefixes to the
                // ClientID for the calendar call.
                Page.Form.Attributes.Add(" name", this.Page.Form.Name);
                // The stylesheet link and script tag go into Page.Header, so the page needs a
                // server-side head element.
                HtmlLink _Css = new HtmlLink();
                _Css.Attributes.Add("type", "text/css");
                _Css.Attributes.Add("rel", "STYLESHEET");
                _Css.Href = this.Page.ClientScript.GetWebResourceUrl(typeof(DateBox), "Cooperator.Framework.Web.Controls.Resources.DateBox.css");
                HtmlGenericControl _Js = new HtmlGenericControl("script");
                _Js.Attributes.Add("src", this.Page.ClientScript.GetWebResourceUrl(typeof(DateBox), "Cooperator.Framework.Web.Controls.Resources.DateBox.js"));
                _Js.Attributes.Add("type", "text/javascript");
                Page.Header.Controls.Add(_Js);
                Page.Header.Controls.Add(_Css);
            }
            base.OnPreRender(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Every control's OnPreRender has already run, so clearing here makes the next page
            // rendered on this thread register its resources again.
            _mypage = null;
            // Each keypress calls NDSDateFilter, and blur calls NDSDateFormatter with the ClientID
            // and AllowNull as a JavaScript literal, e.g. NDSDateFormatter('Date1', true).
            this.Attributes.Add("onkeypress", "NDSDateFilter()");
            StringBuilder _BpFormatFunction = new StringBuilder();
            _BpFormatFunction.AppendFormat("NDSDateFormatter('{0}', {1})", this.ClientID, base.AllowNull.ToString().ToLower());
            this.Attributes.Add("onblur", _BpFormatFunction.ToString());
            if (this.DesignMode)
            {
                TextWriter _SwContentControl = new StringWriter();
                HtmlTextWriter _HwContentControl = new HtmlTextWriter(_SwContentControl);
                // Rendered into a string first so it can be spliced into the template.
                base.Render(_HwContentControl);                
                if (_ShowCalendar)
                {
                    _BpFormatFunction = new StringBuilder(DesignModeControlTemplate);
                    _BpFormatFunction.Replace("<TEXTBOXCONTROL>", _SwContentControl.ToString());
                    _BpFormatFunction.Replace("<CALENDARLINK>", this.Page.ClientScript.GetWebResourceUrl(typeof(DateBox), "Cooperator.Framework.Web.Controls.Resources.DateBoxImageLink.gif"));
                    writer.Write(_BpFormatFunction.ToString());    
                }
                else
                {
                    writer.Write(_SwContentControl.ToString());
                }
                
            }
            else
            {
                TextWriter _SwContentControl = new StringWriter();
                HtmlTextWriter _HwContentControl = new HtmlTextWriter(_SwContentControl);
                base.Render(_HwContentControl);
                if (_ShowCalendar)
                {
                    // Yields e.g. "form1.Date1", the target argument of g_Calendar.show.
                    string _ControlName = this.Page.Form.Name + '.' + this.ClientID;
                    _BpFormatFunction = new StringBuilder(ControlTemplate);
                    _BpFormatFunction.Replace("<TEXTBOXCONTROL>", _SwContentControl.ToString());
                    _BpFormatFunction.Replace("<FORMNAME>.<CONTROLNAME>", _ControlName);
                    _BpFormatFunction.Replace("<CALENDARLINK>", this.Page.ClientScript.GetWebResourceUrl(typeof(DateBox), "Cooperator.Framework.Web.Controls.Resources.DateBoxImageLink.gif"));
                    writer.Write(_BpFormatFunction.ToString());
                }
                else
                { 
                    writer.Write(_SwContentControl.ToString());
                }
                
                
            }
            
        }

        #endregion
    }
}
