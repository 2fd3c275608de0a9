/*
 * A text box that holds a time of day as text, in 24-hour or am/pm form, with or without seconds.
 * Value converts between that text and a DateTime whose date part is 1/1/0001. The setter formats
 * according to TimeFormat and ShowSeconds, and the getter parses by fixed character positions.
 * Render passes the same settings to the client-side filter and formatter in the embedded
 * TimeBox.js.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Drawing.Design;

namespace Cooperator.Framework.Web.Controls
{
  [ToolboxData("<{0}:TimeBox runat=server></{0}:TimeBox>")]
  [ValidationProperty("Text")]
  [DefaultProperty("Text")]
  [ToolboxBitmap("TimeBox.bmp")]
  [ParseChildren(false)]
  public class TimeBox : BaseControlBox
  {
    #region Descriptores
    const string MaxLengthDesc = "Cantidad maxima de caracteres.";
    const string ShowSecondsDesc = "Especifica si se muestran o no los segundos";
    const string TimeModeDesc = "Modo Militar (24 hs) o Modo Am/Pm";
    #endregion
    #region Atributos

    private bool _ShowSeconds;
    private Time _TimeFormat;
    #endregion

    #region Public Enums
    public enum Time {
      /// <summary>
      /// Formato am-pm (Ej. 2:00 pm)
      /// </summary>
      AmPm,
      /// <summary>
      /// Formato militar (Ej. 10:00 hs)
      /// </summary>
      Military
    }
    #endregion

    #region Constructor
    public TimeBox () : base() {
      MaxLength = 10;
      Width = 78;
      _TimeFormat = Time.Military;
      _ShowSeconds = false;
    }
    #endregion

    #region Propiedades
    [DefaultValue(Time.Military)]
    [Category("Behavior")]
    [Description(TimeModeDesc)]
    public Time TimeFormat {
      get { return _TimeFormat; }
      set { _TimeFormat = value; }
    }

    [Description(ShowSecondsDesc)]
    [DefaultValue(false)]
    [Category("Behavior")]
    public bool ShowSeconds {
      get { return _ShowSeconds; }
      set { _ShowSeconds = value; }
    }

    public override string Text {
      get {
        return base.Text;
      }
    }

    /// <summary>
    /// Cantidad maxima de caracteres admitidos.
    /// </summary>
    public override int MaxLength {
      // Always 10, enough for "02:05:09pm"; the constructor's assignment does not change what is
      // reported.
      get {
        return 10;
      }
    }
    #endregion

    #region metodos
    public DateTime Value {
      get {
        // Empty text and text that fails to parse both give DateTime.MinValue (new DateTime()
        // equals it), so callers cannot tell them apart.
        if(string.IsNullOrEmpty(Text))
          return DateTime.MinValue;
        
        try {

        string hour;
        string min;
        string sec;
        StringBuilder clock = new StringBuilder(Text);
        // Appending :00 supplies seconds when the text has none, and the am/pm markers are
        // stripped in every letter case. So "02:30pm" becomes "02:30:00" and "02:30:45pm" becomes
        // "02:30:45:00". Hour, minute and second are then read at offsets 0, 3 and 6, which
        // requires a two-digit hour: "2:30pm" fails and yields MinValue.
        clock.Append(":00");
        clock.Replace("am", "");
        clock.Replace("AM", "");
        clock.Replace("Am", "");
        clock.Replace("aM", "");
        clock.Replace("pm", "");
        clock.Replace("PM", "");
        clock.Replace("Pm", "");
        clock.Replace("pM", "");
        hour = clock.ToString().Substring(0, 2);
        min = clock.ToString().Substring(3, 2);
        sec = clock.ToString().Substring(6, 2);
        // 12am maps to hour 00. Pm adds 12, so "02" gives 14, and 12pm first gives 24, which is
        // set back to 12.
        if ((Text.ToLower().IndexOf("am") != -1) && (hour == "12"))
          hour = "00";

        if (Text.ToLower().IndexOf("pm") != -1) {
          hour = (Convert.ToInt32(hour) + 12).ToString().Substring(0, 2);
          if (hour == "24")
            hour = "12";
        }

          return new DateTime(1, 1, 1, Convert.ToInt32(hour), Convert.ToInt32(min), Convert.ToInt32(sec));
        } catch {
          return new DateTime();
        }
      }

      set {

        // MinValue stands for no time. It clears the text when AllowNull is true or in design
        // mode, and otherwise throws ArgumentNullException.
        if (value == DateTime.MinValue) {
          if (this.AllowNull) {
            this.Text = "";
            return;
          } else if (DesignMode) {
            this.Text = "";
            return;
          } else
            throw new System.ArgumentNullException(string.Format("El control '{0}' no acepta valores nulos.", ClientID));
      
        }

        int hours = value.Hour;
        int minutes = value.Minute;
        int seconds = value.Second;
        string ampm = string.Empty;

        // In am/pm mode, hours 13-23 drop by 12 and 0 becomes 12am. For example, 0:15 gives
        // 12:15am, 12:15 gives 12:15pm and 14:05 gives 02:05pm.
        if (_TimeFormat == Time.AmPm) {
          if (hours >= 12)
            ampm = "pm";
          else
            ampm = "am";
          if (hours > 12)
            hours -= 12;

          if (hours == 0){
            hours = 12;
            ampm = "am";
          }
        }

        // Prefixing "00" and keeping the last two characters zero-pads each part: 5 gives "05" and
        // 14 gives "14".
        string hour = "00" + hours.ToString();
        hour  = hour.Substring(hour.Length-2);
        string min  = "00" + minutes.ToString();
        min = min.Substring(min.Length-2);
        string sec = "00" + seconds.ToString();
        sec = sec.Substring(sec.Length-2);
        if (_ShowSeconds)
          base.Text = hour + ":" + min + ":" + sec + ampm;
        else
          base.Text = hour + ":" + min + ampm;
      }
    }
    #endregion

    protected override void OnPreRender (EventArgs e) {
      base.OnPreRender(e);
      Page.ClientScript.RegisterClientScriptResource(typeof(TimeBox),"Cooperator.Framework.Web.Controls.Resources.TimeBox.js");
    }

    protected override void Render(HtmlTextWriter writer) {

      // Mode renders as "ampm" or "military". The onblur call passes the id, then AllowNull and
      // the two flags as lowercase JavaScript literals.
      Attributes.Add("Mode", _TimeFormat.ToString().ToLower());
      Attributes.Add("ShowSeconds", _ShowSeconds.ToString().ToLower());

      bool MilitaryMode = _TimeFormat == Time.Military;

      Attributes.Add("onkeypress", "NDSTimeBoxFilter();");
      Attributes.Add("onblur", "NDSTimeBoxFormatter('" + 
        this.ClientID + "', " + AllowNull.ToString().ToLower() + ", " +
        MilitaryMode.ToString().ToLower() + ", " + _ShowSeconds.ToString().ToLower() + ");");
      base.Render(writer);
    }
  }
}
