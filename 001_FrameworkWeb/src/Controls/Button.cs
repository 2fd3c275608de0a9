/*
 * Extends the standard web button with two client-side behaviours: an optional confirmation prompt
 * and a keyboard shortcut that presses the button from anywhere on the page. The designer-visible
 * properties only store settings. Render turns them into onmouseup and onkeypress attributes and,
 * when AccessKeyCode is non-zero, writes a script block right after the button's markup.
 * OnPreRender registers the embedded Button.js resource, and the generated code calls
 * NDSConfirmButton by name, so it relies on that function being defined on the page. AccessKey
 * reads as empty whenever the confirmation prompt is on.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace Cooperator.Framework.Web.Controls {
  [ToolboxData("<{0}:Button runat=server></{0}:Button>"),
  ToolboxBitmap("Button.bmp"),
  DefaultProperty("Text")
  ]
  

  public class Button: System.Web.UI.WebControls.Button {
    #region Descriptores
    /// <summary>
    /// Default caption and confirmation text assigned in the constructor; ConfirmText is also the
    /// DefaultValue of Message, so the two must stay equal.
    /// </summary>
    const string AceptText = "Aceptar";
    const string ConfirmText = "¿Confirma?";
    /// <summary>
    /// Help strings fed to the Description attributes of the properties below; they only appear in
    /// the designer's property grid.
    /// </summary>
    const string AccessKeyCodeDesc = "Permite al botón responder a una tecla como si se hiciera clic con el mouse sobre él. Es igual a la propiedad AccessKey sólo que no se necesita la tecla ALT y además permite teclas especiales como Enter, Esc, etc..";
    const string ShowConfirmationDesc = "Permite activar o desactivar la confirmación en el lado del cliente.";
    const string MessageDesc = "Mensaje que se mostrará en el lado del cliente para confirmar la acción.";
    const string CheckValidatorsDesc = "Utilizado para verificar los validadores antes de mostrar el cartel de confirmación. Si esta en False, se muestra el cartel de confirmacion sin importar el estado de los validadores.";
    const string DefaultOptionSelectedDesc = "Especifica que boton aparecera selecionado por defecto, en el cuadro de dialogo.";
    const string DisplayStyleDesc = "Especifica que si el cuadro de dialogo se muetra en modo estandar o usando un dialogo enriquecido con html e iconos.";

    #endregion

    private bool _ShowConfirmDialog;
    /// <summary>
    /// Compared with event.keyCode in the generated keydown handler, so it takes codes such as 13
    /// for Enter or 27 for Esc; 0 means no shortcut script is emitted.
    /// </summary>
    private byte _AccessKeyCode;
    private DefaultButton _DefaultSelectedButton;
    private DisplayStyle _DialogDisplayStyle;
    private string _Message = "";
    private bool _CheckValidators = true;

    #region constructor
    /// <summary>
    /// These defaults must match the DefaultValue attributes below (Yes, Custom, false,
    /// ConfirmText), or the designer will serialize them as changed values.
    /// </summary>
    public Button() : base() { 
      this.Text = AceptText;
      _Message = ConfirmText;
      _DefaultSelectedButton = DefaultButton.Yes;
      _DialogDisplayStyle = DisplayStyle.Custom;
      _ShowConfirmDialog = false;
    }
    #endregion

    #region propiedades
    [Description(AccessKeyCodeDesc),
    Category("Behavior"),
    DefaultValue(0)]
    public byte AccessKeyCode {
      get { return _AccessKeyCode; }
      set { _AccessKeyCode = value; }
    }

    [Category("Behavior"),
    Description(ShowConfirmationDesc),
    DefaultValue(false)]
    public bool ShowConfirmDialog {
      get { return _ShowConfirmDialog; }
      set { _ShowConfirmDialog = value; }
    }

    [Description(MessageDesc),
    Category("Appearance"),
    DefaultValue(ConfirmText)]
    public string Message {
      get { return _Message; }
      set { _Message = value; }
    }

    [DefaultValue(true),
    Category("Behavior"),
    Description(CheckValidatorsDesc)]
    public bool CheckValidators {
      get { return _CheckValidators; }
      set { _CheckValidators = value; }
    }

    [DefaultValue(DefaultButton.Yes),
    Category("Behavior"),
    Description(DefaultOptionSelectedDesc)]
    public DefaultButton DefaultButtonSelected {
      get { return _DefaultSelectedButton; }
      set { _DefaultSelectedButton = value; }
    }

    [Category("Behavior"),
    DefaultValue(DisplayStyle.Custom),
    Description(DisplayStyleDesc)]
    public DisplayStyle DialogDisplayStyle {
      get { return _DialogDisplayStyle; }
      set { _DialogDisplayStyle = value; }
    }
    #endregion

    /// <summary>
    /// RegisterClientScriptResource keys on type and resource name, so many Buttons on one page
    /// share a single script include.
    /// </summary>
    protected override void OnPreRender(EventArgs e) {
      base.OnPreRender(e);
      Page.ClientScript.RegisterClientScriptResource(typeof(Button), "Cooperator.Framework.Web.Controls.Resources.Button.js");
    }

    /// <summary>
    /// Builds the page-wide keydown script for the shortcut. With confirmation on, keyAction
    /// focuses the button and clicks only if NDSConfirmButton returns true. Otherwise it focuses
    /// the button and starts a 3 ms interval that calls NDS&lt;id&gt;DoClick, which clears the
    /// timer and clicks. If focus() throws, the handler returns without clicking.
    /// </summary>
    private string JavaScriptFunction() {
      // Carriage return (char 13) is used as the line separator in the emitted script.
      char enter = Convert.ToChar(13);
      StringBuilder keyAction = new StringBuilder() ;

      if (_ShowConfirmDialog) {
        keyAction.Append("    try {");
        keyAction.Append(enter);
        keyAction.Append("      document.all['<CONTROLNAME>'].focus();");
        keyAction.Append(enter); 
        keyAction.Append("    } catch (e) {return; };");
        keyAction.Append(enter);
        keyAction.Append("    if (NDSConfirmButton('<MESSAGE>', <CHECKVALIDATORS>, '<DEFAULTBUTTON>', '<DISPLAYMODE>') == true) ");
        keyAction.Append(enter);
        keyAction.Append("      document.all['<CONTROLNAME>'].click();");
      } else {
        keyAction.Append("    try {");
        keyAction.Append(enter);
        keyAction.Append("      document.all['<CONTROLNAME>'].focus(); ");
        keyAction.Append(enter);
        keyAction.Append("    } catch (e) {return; };");
        keyAction.Append(enter);
        keyAction.Append("    NDSTimerId = setInterval(\"NDS<CONTROLNAME>DoClick();\",3)");
        keyAction.Append(enter);
      }
      // keyAction's placeholders are filled before it is spliced into script. The message is
      // JavaScript-escaped because it sits inside a single-quoted literal, booleans become
      // lowercase true/false literals, and the enums are sent as their integer values.
      keyAction.Replace("<CONTROLNAME>", ClientID);
      keyAction.Replace("<MESSAGE>", System.Web.HttpUtility.JavaScriptStringEncode(_Message));
      keyAction.Replace("<CHECKVALIDATORS>", _CheckValidators.ToString().ToLower());
      keyAction.Replace("<DEFAULTBUTTON>", Convert.ToInt32(_DefaultSelectedButton).ToString());
      keyAction.Replace("<DISPLAYMODE>", Convert.ToInt32(_DialogDisplayStyle).ToString());

      StringBuilder script = new StringBuilder();
      script.Append(enter);
      script.Append("<script type=\"text/javascript\" language=\"javascript\"> ");
      script.Append(enter);
      // These are declared with var in every emitted block, so with several shortcut buttons on a
      // page they are shared globals, and each block resets NDSButtonKeyEnabled to true.
      script.Append("var NDSTimerId; ");
      script.Append(enter);
      script.Append("var NDSButtonKeyEnabled = true; ");
      script.Append(enter);
      script.Append("function NDS<CONTROLNAME>DoClick () { ");
      script.Append(enter);
      script.Append("  clearInterval(NDSTimerId);");
      script.Append(enter);
      script.Append("  document.all['<CONTROLNAME>'].click();");
      script.Append(enter);
      script.Append("} ");
      script.Append(enter); 
      script.Append(enter);
      script.Append("function NDSKeys<CONTROLNAME>() {");
      script.Append(enter);
      script.Append("  if (!NDSButtonKeyEnabled) return;");
      script.Append(enter);
      script.Append("  if (event.keyCode == <KEYCODE>) {");
      script.Append(enter);
      // Suppresses the key's default action before the button is focused and clicked.
      script.Append("    event.returnValue=false;");
      script.Append(enter);
      script.Append(keyAction.ToString());
      script.Append("  }");
      script.Append(enter);
      script.Append("}");
      script.Append(enter);
      // The handler is attached to the whole document, so the key works no matter which element
      // has focus.
      script.Append("document.attachEvent('onkeydown', NDSKeys<CONTROLNAME>);");
      script.Append(enter);
      script.Append("</script>");
      script.Append(enter);
      // A second pass fills <CONTROLNAME> in the wrapper and function names, and <KEYCODE> becomes
      // the number, e.g. 27 gives event.keyCode == 27.
      script.Replace("<CONTROLNAME>", ClientID);
      script.Replace("<KEYCODE>", AccessKeyCode.ToString().Trim());
      return script.ToString();
    }

    protected override void Render(HtmlTextWriter writer) {

      if (_ShowConfirmDialog) {
        // With confirmation on, both mouse release and key press ask NDSConfirmButton and call
        // click() only on true. The attributes are added before base.Render so they land in the
        // input tag.
        Attributes.Add("onmouseup", string.Format("if (NDSConfirmButton('{0}', {1}, '{2}', '{3}') == true) this.click();", System.Web.HttpUtility.JavaScriptStringEncode(_Message), _CheckValidators.ToString().ToLower(),
            Convert.ToInt32(_DefaultSelectedButton).ToString(), Convert.ToInt32(_DialogDisplayStyle).ToString()));
        Attributes.Add("onkeypress", string.Format("if (NDSConfirmButton('{0}', {1}, '{2}', '{3}') == true) this.click();", System.Web.HttpUtility.JavaScriptStringEncode(_Message), _CheckValidators.ToString().ToLower(),
            Convert.ToInt32(_DefaultSelectedButton).ToString(), Convert.ToInt32(_DialogDisplayStyle).ToString()));
      }

      base.Render(writer);
      // The default of 0 emits no key script at all.
      if (_AccessKeyCode != 0) {
        writer.Write(JavaScriptFunction());
      }      
    }

    /// <summary>
    /// While ShowConfirmDialog is true, the getter reports empty and the setter stores empty. The
    /// setter checks the flag at assignment time: a key set before ShowConfirmDialog is turned on
    /// stays in the base but is hidden by the getter, and reappears if the flag is cleared.
    /// </summary>
    public override string AccessKey
    {
      get
      {
        if (_ShowConfirmDialog)
          return string.Empty;
        else
          return base.AccessKey;
      }
      set
      {
        if (_ShowConfirmDialog)
          base.AccessKey = string.Empty;
        else
          base.AccessKey = value;
      }
    }
  }
}
