/*
 * Code-behind for the Principal2 master page; its Page_Load handler is empty and adds nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EvdaTo.WebDirectorio;

namespace EvdaTo
{
    public partial class Principal2 : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

    
    }
}
