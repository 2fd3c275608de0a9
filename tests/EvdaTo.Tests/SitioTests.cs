/*
 * Checks the site end to end through Navegador. A signed-in user lands on the home page showing
 * their name, centre and the granted menu entries, and signing out ends the session. Wrong
 * credentials show the login messages, and pages outside the grant or without a session redirect.
 */
using Xunit;

namespace EvdaTo.Tests
{
    public class SitioTests
    {
        [Fact]
        public void SignInShowsTheUsersFrameAndMenuAndSignOutReturnsToLogin()
        {
            Datos.Usuario("carla", "clave1", 102);
            Datos.Permiso("carla", 2, 0);
            Datos.Permiso("carla", 1003, 1002);

            Navegador web = Navegador.Ingresar("carla", "clave1");
            Assert.Equal("/WebDirectorio/default.aspx", web.Url.AbsolutePath);
            Assert.Equal("Usuario carla", web.Texto("ctl00_LbUsuario"));
            Assert.Equal("CENTRO ZONAL KENNEDY", web.Texto("ctl00_LblSucursal"));
            Assert.Contains("Unificar beneficiarios", web.Html);
            Assert.DoesNotContain("Anular actuaciones", web.Html);
            Assert.Contains("OK", web.Abrir("/WebDirectorio/MantenerSesion.aspx"));

            web.Abrir("/WebDirectorio/default.aspx");
            // The log-out is an image button, so the post sends its click coordinates; after it,
            // MantenerSesion's session no longer lets protected pages open.
            web.Enviar("ctl00$btnLogOut.x", "3", "ctl00$btnLogOut.y", "3");
            Assert.Equal("/Login.aspx", web.Url.AbsolutePath);
            web.Abrir("/WebDirectorio/default.aspx");
            Assert.Equal("/Login.aspx", web.Url.AbsolutePath);
        }

        [Fact]
        public void WrongPasswordAndUnknownUserShowTheirMessages()
        {
            Datos.Usuario("dario", "clave1", 101);
            Assert.Contains("Usuario y/o contraseña no válidos", Navegador.Ingresar("dario", "otra").Texto("lblMensaje"));
            Assert.Contains("Error al verificar usuario y contraseña", Navegador.Ingresar("nadie", "x").Texto("lblMensaje"));
        }

        [Fact]
        public void PagesOutsideTheMenuGoHomeAndNoSessionGoesToLoginAndBack()
        {
            Datos.Usuario("elsa", "clave1", 101);
            Navegador web = Navegador.Ingresar("elsa", "clave1");
            web.Abrir("/WebDirectorio/main.aspx");
            Assert.Equal("/WebDirectorio/default.aspx", web.Url.AbsolutePath);

            // Granting entry 1003 before the session-less browser signs in lets the login page
            // return it to main.aspx, the page it first asked for.
            Datos.Permiso("elsa", 1003, 1000);
            Navegador sinSesion = new Navegador();
            sinSesion.Abrir("/WebDirectorio/main.aspx");
            Assert.Equal("/Login.aspx", sinSesion.Url.AbsolutePath);
            sinSesion.Enviar("txtUsuario", "elsa", "txtContrasena", "clave1", "btnIngresar.x", "4", "btnIngresar.y", "4");
            Assert.Equal("/WebDirectorio/main.aspx", sinSesion.Url.AbsolutePath);
        }
    }
}
