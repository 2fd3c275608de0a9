/*
 * Manages user permissions: a user chosen in a combo box drives a permissions grid. Every handler
 * first copies the selected user's text into HiddenField1, so each paging, insert, update or
 * delete uses the current user. Inserted rows also get that text as CodigoUsuario.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using DevExpress.Web.ASPxGridView;
using System.Web.UI.WebControls;
using DevExpress.Web.Data;

namespace EvdaTo.WebDirectorio
{
    public partial class Administrator : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {           
            // Page sizes are reapplied on every load: 8 rows for permissions, 6 for the other
            // grid.
            this.ASPxGrvPermisos.SettingsPager.PageSize = 8;
            this.ASPxGrVRegprograma.SettingsPager.PageSize = 6;
        }

        protected void ASPxCBoxUsuarios_SelectedIndexChanged(object sender, EventArgs e)
        {
            HiddenField1.Value = ASPxCBoxUsuarios.SelectedItem.Text; 
            // The permissions grid appears only after a user has been chosen.
            ASPxGrvPermisos.Visible = true;
        }
        protected void ASPxGrvPermisos_PageIndexChanged(object sender, EventArgs e)
        {
            HiddenField1.Value = ASPxCBoxUsuarios.SelectedItem.Text;
            ASPxGrvPermisos.DataBind();
        }
        protected void ASPxGrvPermisos_RowDeleting(object sender, ASPxDataDeletingEventArgs e)
        {
            HiddenField1.Value = ASPxCBoxUsuarios.SelectedItem.Text;
            this.ASPxGrvPermisos.DataBind();
        }
        protected void ASPxGrvPermisos_RowInserting(object sender, ASPxDataInsertingEventArgs e)
        {          
            HiddenField1.Value = ASPxCBoxUsuarios.SelectedItem.Text;
            // Inserted rows take CodigoUsuario from the combo text rather than from the grid's
            // edit form.
            e.NewValues.Add("CodigoUsuario", HiddenField1.Value);
            this.ASPxGrvPermisos.DataBind();

        }
        protected void ASPxGrvPermisos_RowUpdating(object sender, ASPxDataUpdatingEventArgs e)
        {
            HiddenField1.Value = ASPxCBoxUsuarios.SelectedItem.Text;
            ASPxGrvPermisos.DataBind();
        }
    }
}
