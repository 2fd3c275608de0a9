/*
 * Lets an administrator pick a user, show that user's menu permissions in a grid, and save only
 * the rows changed on screen. Choosing a user in the combo box shows the apply button and fills
 * the grid. The apply click runs the same permissions query again and compares each grid row with
 * the matching data row. From that comparison it adds, removes or re-roles a permission, and any
 * exception ends up in the message box.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data;
using Cooperator.Framework.Web.Controls;
using JalmeRen;


namespace EvdaTo
{
    public partial class Administracion : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The apply handler runs this same query again and pairs its rows with the grid rows by
        /// position, so both must come back in the same order.
        /// </summary>
        protected void CargarOpcionesMenu(string Usuario)
        {
            //Consultar_Permisos_Menu
            DataTable dtUsuarios = CALMEVIASeguridad.Consultar_Permisos_Menu(Usuario);
            this.GrvPermisosmenu.DataSource = dtUsuarios;
            this.GrvPermisosmenu.DataBind();            
        }

        /// <summary>
        /// Permite aplicar los permsios de manu seleccionados por el usuario.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void IbtAplicarpermiso_Click(object sender, ImageClickEventArgs e)
        {
            try
            {
                // Row i of this table is taken to belong to grid row i; if the count or order
                // changed between binding and clicking, the wrong rows would be paired.
                DataTable dtPermisosmenu = CALMEVIASeguridad.Consultar_Permisos_Menu(this.CBoxUsuarios.SelectedValue.ToString());
                for (int i = 0; i < this.GrvPermisosmenu.Rows.Count; i++)
                {
                    System.Web.UI.WebControls.CheckBox chkPermisomenu = (System.Web.UI.WebControls.CheckBox)this.GrvPermisosmenu.Rows[i].Cells[2].FindControl("CheckBox2");
                    DropDownList ddlRoldelmenu = (DropDownList)this.GrvPermisosmenu.Rows[i].Cells[3].FindControl("Rol");
                    // A stored Activarmenu flag that differs from the checkbox means the
                    // permission was granted or revoked on screen.
                    if (bool.Parse(dtPermisosmenu.Rows[i]["Activarmenu"].ToString()) != chkPermisomenu.Checked)
                    {
                        if (chkPermisomenu.Checked)
                        {
                            // A selected role of 0 means no role was chosen. The exception stops
                            // the loop, so earlier rows stay saved and later rows are skipped.
                            if (long.Parse(ddlRoldelmenu.SelectedValue) != 0)
                            {
                                CALMEVIASeguridad.Agregarpermiso(dtPermisosmenu.Rows[i], this.CBoxUsuarios.SelectedValue.ToString(), long.Parse(ddlRoldelmenu.SelectedValue.ToString()));
                            }
                            else
                            {
                                throw new Exception("Debe especificar un Rol para poder aplicar los permisos");
                            }
                        }
                        else
                        {
                            // Revoking deletes by the stored idPerfilesPermitidos, so the role
                            // list is ignored here.
                            CALMEVIASeguridad.Eliminarpermiso(long.Parse(dtPermisosmenu.Rows[i]["idPerfilesPermitidos"].ToString()));
                        }
                    }
                    else if (chkPermisomenu.Checked & dtPermisosmenu.Rows[i]["idRol"].ToString() != ddlRoldelmenu.SelectedValue)
                    {
                        // Reached when the permission stays enabled but its role changed; for
                        // example, stored idRol 3 with 5 selected updates the existing record to
                        // role 5.
                        if (long.Parse(ddlRoldelmenu.SelectedValue) != 0)
                        {
                            CALMEVIASeguridad.Actualizapermiso(long.Parse(dtPermisosmenu.Rows[i]["idPerfilesPermitidos"].ToString()), long.Parse(ddlRoldelmenu.SelectedValue.ToString()));
                        }
                        else
                        {
                            throw new Exception("Debe especificar un Rol para poder aplicar los permisos");
                        }
                    }
                }
                // Shown only when every grid row was processed without an exception.
                MsgBox1.ShowAlert("Los Permisos indicados se aplicaron satisfactoriamente", "AlerrActProfRegPet", AlertOption.Ok, AlertType.Success);
            }
            catch (Exception ex)
            {
                // The full exception text, including the stack trace, is shown to the user.
                MsgBox1.ShowAlert("Error aplicando permisos seleccionados: " + ex.ToString(), "AlerrActProfRegPet", AlertOption.Ok, AlertType.Error);
            }
        }
        
        protected void CBoxUsuarios_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The apply button is hidden until a user is chosen, which keeps clicks from running
            // without a selected user.
            this.IbtAplicarpermiso.Visible = true;
            CargarOpcionesMenu(this.CBoxUsuarios.SelectedValue.ToString());
        }
    }
}
