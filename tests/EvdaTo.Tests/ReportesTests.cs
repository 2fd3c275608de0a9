/*
 * Drives the report page through a signed-in browser. The tests check that a granted report path
 * and its decoded query parameters are rendered, that a path outside the user's grant is refused
 * through the page message, and that a request without ItemPath shows a message instead of the
 * viewer.
 */
using Xunit;

namespace EvdaTo.Tests
{
    public class ReportesTests
    {
        /// <summary>
        /// Creates the user on branch 101, grants entry 1042 under role 1000 and signs in; under
        /// this grant the Nomina report in the first test is refused.
        /// </summary>
        private static Navegador Reportero()
        {
            Datos.Usuario("reportero", "clave1", 101);
            Datos.Permiso("reportero", 1042, 1000);
            return Navegador.Ingresar("reportero", "clave1");
        }

        [Fact]
        public void ReportIsShownWithItsParameters()
        {
            Navegador web = Reportero();
            web.Abrir("/Reportes/AdminSIMReport.aspx?ItemPath=/AdminSIM/PeticionesPorRegional&Regional=REGIONAL%20BOGOTA&Anio=2014");
            Assert.Contains("<h2>Reporte /AdminSIM/PeticionesPorRegional</h2>", web.Html);
            Assert.Contains("<li><b>Regional</b>: REGIONAL BOGOTA</li><li><b>Anio</b>: 2014</li>", web.Html);

            web.Abrir("/Reportes/AdminSIMReport.aspx?ItemPath=/AdminSIM/Nomina&Anio=2014");
            Assert.Equal("No tiene permiso para ver el reporte solicitado", web.Texto("ctl00_ContentPlaceHolder1_lblMensaje"));
            Assert.DoesNotContain("Reporte /AdminSIM/Nomina", web.Html);
        }

        [Fact]
        public void WithoutItemPathTheMessageShowsAndTheViewerHides()
        {
            Navegador web = Reportero();
            web.Abrir("/Reportes/AdminSIMReport.aspx");
            Assert.Equal("No se ha informado la ruta del reporte a visualizar", web.Texto("ctl00_ContentPlaceHolder1_lblMensaje"));
            Assert.DoesNotContain("ctl00_ContentPlaceHolder1_AdminReport", web.Html);
        }
    }
}
