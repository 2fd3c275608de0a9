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
    const string AceptText = "Aceptar";
    const string ConfirmText = "¿Confirma?";
    const string AccessKeyCodeDesc = "Permite al botón responder a una tecla como si se hiciera clic con el mouse sobre él. Es igual a la propiedad AccessKey sólo que no se necesita la tecla ALT y además permite teclas especiales como Enter, Esc, etc..";
    const string ShowConfirmationDesc = "Permite activar o desactivar la confirmación en el lado del cliente.";
    const string MessageDesc = "Mensaje que se mostrará en el lado del cliente para confirmar la acción.";
    const string CheckValidatorsDesc = "Utilizado para verificar los validadores antes de mostrar el cartel de confirmación. Si esta en False, se muestra el cartel de confirmacion sin importar el estado de los validadores.";
    const string DefaultOptionSelectedDesc = "Especifica que boton aparecera selecionado por defecto, en el cuadro de dialogo.";
    const string DisplayStyleDesc = "Especifica que si el cuadro de dialogo se muetra en modo estandar o usando un dialogo enriquecido con html e iconos.";

    #endregion

    private bool _ShowConfirmDialog;
    private byte _AccessKeyCode;
    private DefaultButton _DefaultSelectedButton;
    private DisplayStyle _DialogDisplayStyle;
    private string _Message = "";
    private bool _CheckValidators = true;

    #region constructor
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

    protected override void OnPreRender(EventArgs e) {
      base.OnPreRender(e);
      Page.ClientScript.RegisterClientScriptResource(typeof(CuitBox), "Cooperator.Framework.Web.Controls.Resources.Button.js");
    }

    private string JavaScriptFunction() {
      char e = Convert.ToChar(13);
      StringBuilder s = new StringBuilder() ;

      if (_ShowConfirmDialog) {
        s.Append("    try {");
        s.Append(e);
        s.Append("      document.all['<CONTROLNAME>'].focus();");
        s.Append(e); 
        s.Append("    } catch (e) {return; };");
        s.Append(e);
        s.Append("    if (NDSConfirmButton('<MESSAGE>', <CHECKVALIDATORS>, '<DEFAULTBUTTON>', '<DISPLAYMODE>') == true) ");
        s.Append(e);
        s.Append("      document.all['<CONTROLNAME>'].click();");
      } else {
        s.Append("    try {");
        s.Append(e);
        s.Append("      document.all['<CONTROLNAME>'].focus(); ");
        s.Append(e);
        s.Append("    } catch (e) {return; };");
        s.Append(e);
        s.Append("    NDSTimerId = setInterval(\"NDS<CONTROLNAME>DoClick();\",3)");
        s.Append(e);
      }
      s.Replace("<CONTROLNAME>", ClientID);
      s.Replace("<MESSAGE>", System.Web.HttpUtility.JavaScriptStringEncode(_Message));
      s.Replace("<CHECKVALIDATORS>", _CheckValidators.ToString().ToLower());
      s.Replace("<DEFAULTBUTTON>", Convert.ToInt32(_DefaultSelectedButton).ToString());
      s.Replace("<DISPLAYMODE>", Convert.ToInt32(_DialogDisplayStyle).ToString());

      StringBuilder t = new StringBuilder();
      t.Append(e);
      t.Append("<script type=\"text/javascript\" language=\"javascript\"> ");
      t.Append(e);
      t.Append("var NDSTimerId; ");
      t.Append(e);
      t.Append("var NDSButtonKeyEnabled = true; ");
      t.Append(e);
      t.Append("function NDS<CONTROLNAME>DoClick () { ");
      t.Append(e);
      t.Append("  clearInterval(NDSTimerId);");
      t.Append(e);
      t.Append("  document.all['<CONTROLNAME>'].click();");
      t.Append(e);
      t.Append("} ");
      t.Append(e); 
      t.Append(e);
      t.Append("function NDSKeys<CONTROLNAME>() {");
      t.Append(e);
      t.Append("  if (!NDSButtonKeyEnabled) return;");
      t.Append(e);
      t.Append("  if (event.keyCode == <KEYCODE>) {");
      t.Append(e);
      t.Append("    event.returnValue=false;");
      t.Append(e);
      t.Append(s.ToString());
      t.Append("  }");
      t.Append(e);
      t.Append("}");
      t.Append(e);
      t.Append("document.attachEvent('onkeydown', NDSKeys<CONTROLNAME>);");
      t.Append(e);
      t.Append("</script>");
      t.Append(e);
      t.Replace("<CONTROLNAME>", ClientID);
      t.Replace("<KEYCODE>", AccessKeyCode.ToString().Trim());
      return t.ToString();
    }

    protected override void Render(HtmlTextWriter writer) {

      if (_ShowConfirmDialog) {
        Attributes.Add("onmouseup", string.Format("if (NDSConfirmButton('{0}', {1}, '{2}', '{3}') == true) this.click();", System.Web.HttpUtility.JavaScriptStringEncode(_Message), _CheckValidators.ToString().ToLower(),
            Convert.ToInt32(_DefaultSelectedButton).ToString(), Convert.ToInt32(_DialogDisplayStyle).ToString()));
        Attributes.Add("onkeypress", string.Format("if (NDSConfirmButton('{0}', {1}, '{2}', '{3}') == true) this.click();", System.Web.HttpUtility.JavaScriptStringEncode(_Message), _CheckValidators.ToString().ToLower(),
            Convert.ToInt32(_DefaultSelectedButton).ToString(), Convert.ToInt32(_DialogDisplayStyle).ToString()));
      }

      base.Render(writer);
      if (_AccessKeyCode != 0) {
        writer.Write(JavaScriptFunction());
      }      
    }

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
