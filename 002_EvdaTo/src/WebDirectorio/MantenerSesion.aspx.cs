/*
 * Page whose load handler is empty, so a request does only standard page processing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EvdaTo.WebDirectorio
{
    public partial class MantenerSesion : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
