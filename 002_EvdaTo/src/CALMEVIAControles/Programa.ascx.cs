/*
 * An empty user control: Page_Load does nothing, so its label and Web Part zones show only what
 * the markup defines.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Cooperator.Framework.Web.Controls;
using JalmeRen;

namespace EvdaTo.CALMEVIAControles
{
    public partial class Programa : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
