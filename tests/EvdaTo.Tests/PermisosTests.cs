/*
 * Exercises the two permission pages by posting their forms as an admin user, then reads
 * PermisosMenu directly to see the outcome. Administrador seeds and signs in that user with access
 * to the given menu and opens the page. Rol reports the role of a user on a menu. The grid tests
 * find a row by the text it shows and then post fields under that row's control prefix.
 */
using Xunit;

namespace EvdaTo.Tests
{
    public class PermisosTests
    {
        /// <summary>
        /// Returns null when the user has no row for the menu, which is how the tests detect a
        /// removed permission. The asserts compare against long values such as 1001L.
        /// </summary>
        private static object Rol(string usuario, long menu)
        {
            System.Data.DataTable fila = Datos.ConsultaAdminSIM("SELECT idRol FROM PermisosMenu WHERE CodigoUsuario = @u AND idMenu = @m", "@u", usuario, "@m", menu);
            return fila.Rows.Count == 0 ? null : fila.Rows[0][0];
        }

        private static Navegador Administrador(string pagina, long menu)
        {
            Datos.Usuario("jefa", "clave1", 101);
            Datos.Permiso("jefa", menu, 1000);
            Navegador web = Navegador.Ingresar("jefa", "clave1");
            web.Abrir("/WebDirectorio/" + pagina);
            return web;
        }

        [Fact]
        public void ApplyAddsRemovesAndChangesAUsersMenuPermissions()
        {
            Datos.Usuario("editado", "x", 102);
            Datos.Permiso("editado", 1003, 1002);
            Datos.Permiso("editado", 1004, 1002);
            Navegador web = Administrador("Administracion.aspx", 1040);
            const string Combo = "ctl00$ContentPlaceHolder1$TabPanel1$CBoxUsuarios";
            // Naming the combo as __EVENTTARGET makes the server run the combo's change handler,
            // which loads the chosen user's permissions into the grid.
            web.Enviar(Combo, "editado", "__EVENTTARGET", Combo);
            // Fila returns the name prefix of the first table row whose HTML contains the URL. For
            // example, "...$ctl05$" lets the following fields reach that row's check box and role.
            string unificar = web.Fila("~/WebDirectorio/main.aspx"), anular = web.Fila("~/WebDirectorio/BorrarActuaciones.aspx"), cierre = web.Fila("~/WebDirectorio/CierreMasivoPeticiones.aspx");
            Assert.Contains("name=\"" + unificar + "CheckBox2\" checked=\"checked\"", web.Html);

            // One row is ticked with role 1001, one role is changed to 1000, and anular's check
            // box is sent as null. Formulario removes null fields, so that box is posted
            // unchecked. The .x/.y pair is how a browser posts an image button click.
            web.Enviar(cierre + "CheckBox2", "on", cierre + "Rol", "1001", anular + "CheckBox2", null, unificar + "Rol", "1000",
                "ctl00$ContentPlaceHolder1$TabPanel1$IbtAplicarpermiso.x", "2", "ctl00$ContentPlaceHolder1$TabPanel1$IbtAplicarpermiso.y", "2");
            Assert.Contains("Los Permisos indicados se aplicaron satisfactoriamente", web.Html);
            Assert.Equal(1001L, Rol("editado", 1024));
            Assert.Null(Rol("editado", 1004));
            Assert.Equal(1000L, Rol("editado", 1003));

            // This ticks a row without setting its role, so the page must refuse and no permission
            // row for menu 1023 may appear.
            web.Enviar(web.Fila("~/WebDirectorio/DireccionamientoMasivo.aspx") + "CheckBox2", "on",
                "ctl00$ContentPlaceHolder1$TabPanel1$IbtAplicarpermiso.x", "2", "ctl00$ContentPlaceHolder1$TabPanel1$IbtAplicarpermiso.y", "2");
            Assert.Contains("Debe especificar un Rol para poder aplicar los permisos", web.Html);
            Assert.Null(Rol("editado", 1023));
        }

        [Fact]
        public void RegisterANewMenuEntry()
        {
            Navegador web = Administrador("Administracion.aspx", 1040);
            // Keeps the id in the range 5000 to 104999. For example, a document ending in 12345
            // gives 17345. This lowers the chance of clashing with an existing menu.
            long id = 5000 + long.Parse(Datos.Documento()) % 100000;
            web.Pulsar("Registrar entrada del menú");
            // The input names come back in page order, so indexes 0 to 5 match the order of the
            // insert form's text boxes.
            string[] cajas = web.Cajas("ctl00_ContentPlaceHolder1_TabPanel2_DtviewRegMenu");
            web.Pulsar("Insert", null, cajas[0], id.ToString(), cajas[1], "Entrada " + id, cajas[2], "E" + id, cajas[3], "~/WebDirectorio/default.aspx", cajas[4], "P", cajas[5], "5");
            Assert.Equal("Entrada " + id, Datos.ConsultaAdminSIM("SELECT NombreMenu FROM Menu WHERE idmenu = @m", "@m", id).Rows[0][0]);
        }

        [Fact]
        public void GridInsertsEditsAndDeletesAUsersPermissions()
        {
            Datos.Usuario("grilla", "x", 102);
            Datos.Permiso("grilla", 1003, 1002);
            Datos.Permiso("grilla", 1004, 1002);
            Navegador web = Administrador("Administrator.aspx", 1041);
            // This uses the same change-event postback as the other page, but on this page's user
            // combo.
            web.Enviar("ctl00$ContentPlaceHolder1$ASPxCBoxUsuarios", "grilla", "__EVENTTARGET", "ctl00$ContentPlaceHolder1$ASPxCBoxUsuarios");
            Assert.Contains("Unificar beneficiarios", web.Html);

            web.Pulsar("Nuevo");
            string nuevo = web.Fila("Insertar");
            web.Pulsar("Insertar", null, nuevo + "Nuevo_idMenu", "1020", nuevo + "Nuevo_idRol", "1001");
            Assert.Equal(1001L, Rol("grilla", 1020));

            // With a row text given, Pulsar looks only in the last table row containing it. Cajas
            // then picks up the text boxes that the grid renders for the row in edit mode.
            web.Pulsar("Edit", "Unificar beneficiarios");
            string[] cajas = web.Cajas("ctl00_ContentPlaceHolder1_ASPxGrvPermisos");
            web.Pulsar("Update", null, cajas[0], "1003", cajas[1], "1000");
            Assert.Equal(1000L, Rol("grilla", 1003));

            web.Pulsar("Delete", "Anular actuaciones");
            Assert.Null(Rol("grilla", 1004));
        }
    }
}
