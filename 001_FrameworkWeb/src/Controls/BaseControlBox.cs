using System.ComponentModel;
using System.Web.UI.WebControls;

namespace Cooperator.Framework.Web.Controls
{
    /// <summary>
    /// Base de las cajas de texto con formato (DateBox, TimeBox, InvoiceBox).
    /// </summary>
    public class BaseControlBox : System.Web.UI.WebControls.TextBox
    {
        [Category("Behavior")]
        [Description("Permite que el control quede vacío.")]
        [DefaultValue(false)]
        public virtual bool AllowNull
        {
            // Stored in ViewState so it survives postbacks. A missing entry reads as false,
            // matching DefaultValue.
            get { return ViewState["AllowNull"] == null ? false : (bool)ViewState["AllowNull"]; }
            set { ViewState["AllowNull"] = value; }
        }
    }
}
