/*
 * A text box for invoice numbers that always allows empty input and caps length at 13 characters,
 * with client-side filtering and formatting from the embedded InvoiceBox.js. The overriding
 * getters report 13 and true regardless of what the constructor or a page assigns.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;

namespace Cooperator.Framework.Web.Controls
{
  [ToolboxData("<{0}:InvoiceBox runat=server></{0}:InvoiceBox>")]
  [ValidationProperty("Text")]
  [DefaultProperty("Text")]
  [ToolboxBitmap("InvoiceBox.bmp")]
  [ParseChildren(false)]
  public class InvoiceBox : BaseControlBox
  {
    #region Constructor
    public InvoiceBox() : base() {
      MaxLength = 13;
      Width = 100;
      AllowNull = true;
    }
    #endregion

    #region Propiedades
    public override bool AllowNull {
      get {
        return true;
      }
    }

    public override int MaxLength {
      get {
        return 13;
      }
    }
    #endregion

    protected override void OnPreRender(EventArgs e) {
      base.OnPreRender(e);
      Page.ClientScript.RegisterClientScriptResource(typeof(InvoiceBox), "Cooperator.Framework.Web.Controls.Resources.InvoiceBox.js");
    }

    protected override void Render(HtmlTextWriter writer) {
      // NDSInvoiceFilter handles key presses, and on blur NDSInvoiceFormatter receives the
      // ClientID to locate the box.
      Attributes.Add("onkeypress", "NDSInvoiceFilter()");
      Attributes.Add("onblur", "NDSInvoiceFormatter('" + ClientID + "')");
      base.Render(writer);
    }
  }
}
