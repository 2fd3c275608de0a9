/*
 * Builds the shared frame for pages seen by a signed-in user. On first load it reads the user
 * object from session and shows the name and branch. It then fills the menu from permission tables
 * and redirects away from pages the user may not open. CargarMenuDevExpress and ValidaPagina both
 * read the user name, so Page_Load must set Usuario before it calls them. Logout ends the forms
 * ticket and the session.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EvdaTo
{
public partial class Principal : System.Web.UI.MasterPage
{
    public JalmeRen.CALMEVIAUsuario Usuario;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs only on the initial request, not on postbacks, so the menu load and the page check
        // happen once per page visit.
        if (!IsPostBack)
        {

            // Without a session user nothing else loads: no menu is built and no page check is
            // made.
            if (Session["Usuario"] == null) { LbUsuario.Text = "No autenticado"; } else
            {
                Usuario = (JalmeRen.CALMEVIAUsuario)Session["Usuario"];

                LbUsuario.Text = Usuario.NombreCompletoPersona;
                LblSucursal.Text = Usuario.CentroZonal;
                // Level 0 asks for the top-level entries; the children of each item are fetched
                // inside CargarMenuDevExpress.
                DataTable menu = JalmeRen.CALMEVIASeguridad.Consultar_Permisos_Menu_Nivel(Usuario.NombreUsuario, 0);
                CargarMenuDevExpress(menu, null);
                ValidaPagina(Usuario);

            }
        }
    }




    protected void btnLogOut_Click(object sender, ImageClickEventArgs e)
    {
        System.Web.Security.FormsAuthentication.SignOut();
        // Clearing the session makes the next master load take the "No autenticado" branch.
        Session.Clear();
        Response.Redirect("~/Login.aspx");
    }





    protected void TxtFecha_Init(object sender, EventArgs e)
    {

        TxtFecha.Text = System.DateTime.Now.ToShortDateString();
    }







    /// <summary>
    /// Adds one menu level, depth first. A row that passes the filter becomes an item under Nodo,
    /// or at the root when Nodo is null. Its children are then queried by idmenu and added under it
    /// by recursion, so each shown item costs one query.
    /// </summary>
    protected void CargarMenuDevExpress(DataTable menu, DevExpress.Web.ASPxMenu.MenuItem Nodo)
    {


        DevExpress.Web.ASPxMenu.MenuItem MenuDev = null;

        foreach (DataRow row in menu.Rows)
        {
            // The single & evaluates all three tests; ActivarMenu must hold text that bool.Parse
            // accepts, such as "True".
            if (bool.Parse(row["ActivarMenu"].ToString()) & row["Estado"].ToString() == "A" & row["tipo"].ToString() == "P")
            {
                if (Nodo == null)
                {
                    MenuDev = new DevExpress.Web.ASPxMenu.MenuItem(row["NombreMenu"].ToString(), row["ValorMenu"].ToString(), "~/CALMEVIAImagenes/gen_menu_alt_md.gif", row["Direccion"].ToString());
                    ASPxMenu1.Items.Add(MenuDev);
                }
                else
                {
                    MenuDev = new DevExpress.Web.ASPxMenu.MenuItem(row["NombreMenu"].ToString(), row["ValorMenu"].ToString(), "~/CALMEVIAImagenes/gen_menu_alt_md.gif", row["Direccion"].ToString());
                    Nodo.Items.Add(MenuDev);
                }


                DataTable menuSub = JalmeRen.CALMEVIASeguridad.Consultar_Permisos_Menu_Nivel(Usuario.NombreUsuario, long.Parse(row["idmenu"].ToString()));
                if (menuSub.Rows.Count > 0)
                {
                    CargarMenuDevExpress(menuSub, MenuDev);
                }


            }
        }
    }


    /// <summary>
    /// Grants access when the lowercased current path equals a permitted menu address with its
    /// first two characters and anything after ".aspx" removed. Example: ApplicationPath "/App"
    /// gives "/app/", and Direccion "~/WebDirectorio/Lista.aspx?x=1" gives
    /// "/app/webdirectorio/lista.aspx".
    /// </summary>
    protected void ValidaPagina(JalmeRen.CALMEVIAUsuario Usuario)
    {
        DataTable menu = JalmeRen.CALMEVIASeguridad.Consultar_Permisos_Menu(Usuario.NombreUsuario);
        Boolean PermitirAcceso = false;
        //======  Default
        string sURL = "webdirectorio/default.aspx";

        string sURL2;
        if (Request.ApplicationPath.EndsWith("/"))
        {
            sURL2 = Request.ApplicationPath.ToLower();
        }
        else
        {
            sURL2 = Request.ApplicationPath.ToLower() + "/";
        }


        // The default page is exempt from the check, which also keeps the redirect below from
        // looping.
        if (Request.Path.ToString().ToLower() != sURL2 + sURL.ToLower())
        {
            foreach (DataRow row in menu.Rows)
            {

                if (row["Direccion"].ToString() != "")
                {

                    int ind = (sURL2 + row["Direccion"].ToString().ToLower().Substring(2)).IndexOf(".aspx");

                    if (Request.Path.ToString().ToLower() == (sURL2 + row["Direccion"].ToString().ToLower().Substring(2)).Substring(0, (ind + 5)))
                    {
                        // detalleactuacion is allowed whenever it appears in the user's rows, even
                        // when that row is inactive.
                        if (Request.Path.ToString().ToLower() == sURL2 + "webdirectorio/detalleactuacion.aspx")
                        {
                            PermitirAcceso = true;
                        }else
                        if (bool.Parse(row["ActivarMenu"].ToString()) & row["Estado"].ToString() == "A")
                        {
                            PermitirAcceso = true;
                        }
                    }

                }


            }


            if (!PermitirAcceso)
            {


                Response.Redirect("~/WebDirectorio/default.aspx");

            }


        }

    }

    protected void Menu2_MenuItemClick(object sender, MenuEventArgs e)
    {


    }
}
}
