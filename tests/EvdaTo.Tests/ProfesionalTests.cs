/*
 * Checks the pages that set the registering professional of one petition or of many from a
 * spreadsheet, and the pages that route or close petitions in bulk. Each test seeds petitions and
 * a professional through Datos, uses the page through Navegador, and then reads BenCaso,
 * AcpActuacion and the audit log directly. Abrir signs in a user holding the page's menu. Archivo
 * loads a fixture from the Archivos folder beside the test assembly. Campo reads one BenCaso
 * column for a petition code.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace EvdaTo.Tests
{
    public class ProfesionalTests
    {
        private const string P = "ctl00$ContentPlaceHolder1$";

        private static Navegador Abrir(string usuario, long menu, string pagina)
        {
            Datos.Usuario(usuario, "clave1", 101);
            Datos.Permiso(usuario, menu, 1000);
            Navegador web = Navegador.Ingresar(usuario, "clave1");
            web.Abrir("/WebDirectorio/" + pagina);
            return web;
        }

        private static byte[] Archivo(string nombre) => File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(typeof(ProfesionalTests).Assembly.Location), "Archivos", nombre));

        /// <summary>
        /// The column name is placed into the query text, while the code goes in as a parameter.
        /// Rows[0] throws if no petition has that code.
        /// </summary>
        private static object Campo(string campo, string codigo) =>
            Datos.Consulta("SELECT " + campo + " FROM BenCaso WHERE codigoCaso = @c", "@c", codigo).Rows[0][0];

        [Fact]
        public void ChangeTheRegisteringProfessionalOfAPetitionWithoutOne()
        {
            // Building the code from Datos.Documento gives each run its own petition.
            string codigo = "PR-" + Datos.Documento();
            Datos.PeticionesConCodigo(0, codigo);
            long profesional = Datos.Profesional("71000002", 102);

            Navegador web = Abrir("cambiaprof", 1021, "CambioProfRegPet.aspx");
            // The ticket is posted with the search; it must later appear in LogCambiarProfRegpet
            // for this petition.
            web.Enviar(P + "TxBPeticion", codigo, P + "txbticket", "T-5", P + "IbtBuscarPet0.x", "2", P + "IbtBuscarPet0.y", "2");
            web.Enviar(P + "TxbDocProf", "71000002", P + "IbtBuscarProfRegPet.x", "2", P + "IbtBuscarProfRegPet.y", "2");
            Assert.Contains("CENTRO ZONAL KENNEDY", web.Html);
            // No petition or document is posted again here. Formulario resends every text input
            // with its current value, so the boxes filled in earlier are still sent with the save.
            web.Enviar(P + "IbtGuardarProRegPet.x", "2", P + "IbtGuardarProRegPet.y", "2");
            Assert.Contains("Profesional que registra y su Sucursal Actualizados con exito en petición Numero: " + codigo, web.Html);
            Assert.Equal(profesional, Campo("idProfesional_Reportado_en", codigo));
            Assert.Equal(102, Campo("ARB_CONT_REPORTADO_EN", codigo));
            Assert.Equal(profesional, Datos.Consulta("SELECT a.idProProfesional FROM AcpActuacion a JOIN BenCaso c ON c.idBenCaso = a.idBenCaso WHERE c.codigoCaso = @c", "@c", codigo).Rows[0][0]);
            Assert.Equal("T-5", Datos.ConsultaAdminSIM("SELECT Numeroticket FROM LogCambiarProfRegpet WHERE CodigoCaso = @c", "@c", codigo).Rows[0][0]);
        }

        [Fact]
        public void PetitionWithAProfessionalAndUnknownProfessionalAreRefused()
        {
            string conProfesional = "PR-" + Datos.Documento(), sinProfesional = "PR-" + Datos.Documento();
            Datos.PeticionesConCodigo(5, conProfesional);
            Datos.PeticionesConCodigo(0, sinProfesional);
            Navegador web = Abrir("cambiaprof2", 1021, "CambioProfRegPet.aspx");
            // An empty search must trip the required field validator, which renders its star in
            // red.
            web.Enviar(P + "IbtBuscarPet0.x", "2", P + "IbtBuscarPet0.y", "2");
            Assert.Matches("<span id=\"ctl00_ContentPlaceHolder1_RequiredFieldValidator3\"[^>]*style=\"color:Red;\">\\*</span>", web.Html);
            // The petition seeded with 5 must be refused because it already has a registering
            // professional.
            web.Enviar(P + "TxBPeticion", conProfesional, P + "txbticket", "T-6", P + "IbtBuscarPet0.x", "2", P + "IbtBuscarPet0.y", "2");
            Assert.Contains("Tiene un profesional que registra diferente de Nulo", web.Html);
            web.Enviar(P + "TxBPeticion", "PR-NOEXISTE", P + "IbtBuscarPet0.x", "2", P + "IbtBuscarPet0.y", "2");
            Assert.Contains("No se encontró la petición PR-NOEXISTE", web.Html);
            web.Enviar(P + "TxBPeticion", sinProfesional, P + "IbtBuscarPet0.x", "2", P + "IbtBuscarPet0.y", "2");
            // Document "1" is expected to match no professional, so the page must say none was
            // found.
            web.Enviar(P + "TxbDocProf", "1", P + "IbtBuscarProfRegPet.x", "2", P + "IbtBuscarProfRegPet.y", "2");
            Assert.Contains("No se encontró ningun profesional con el numero de documento", web.Html);
        }

        [Fact]
        public void BulkChangeOfRegisteringProfessionalShowsTheCount()
        {
            Datos.PeticionesConCodigo(null, "PXLS-M1", "PXLS-M2");
            long profesional = Datos.Profesional("71000002", 102);
            Navegador web = Abrir("masivo", 1022, "CambioProfRegPetmasivo.aspx");
            web.EnviarArchivo(P + "fupArchivoCargar", "ProfRegMasivo.xls", Archivo("ProfRegMasivo.xls"), P + "BtnAdjuntarArchivo", "Cargar archivo", P + "HiddenField1", "otro");
            Assert.Contains("Actualizados con exito en 2 peticiciones del archivo", web.Html);
            Assert.Equal(profesional, Campo("idProfesional_Reportado_en", "PXLS-M2"));
            Assert.Equal("masivo", Datos.ConsultaAdminSIM("SELECT UsuarioAuditoria FROM LogCambiarProfRegpet WHERE CodigoCaso = 'PXLS-M2' ORDER BY FechaAuditoria DESC").Rows[0][0]);

            // The same file with a professional document nobody has in its first row (its number cell, 71000002, as 71000999).
            Datos.PeticionesConCodigo(null, "PXLS-M1", "PXLS-M2");
            byte[] desconocido = Archivo("ProfRegMasivo.xls");
            // The document number is encoded as the file stores it in the first row's cell. It is
            // shifted left two bits with the low two bits set to binary 10. BitConverter returns
            // its four bytes in the host byte order.
            byte[] rk = System.BitConverter.GetBytes((71000002 << 2) | 2);
            // Finds the first offset whose four bytes equal that value. First throws if the
            // fixture has no such cell, which fails the test.
            int celda = Enumerable.Range(0, desconocido.Length - 4).First(i => desconocido.Skip(i).Take(4).SequenceEqual(rk));
            System.BitConverter.GetBytes((71000999 << 2) | 2).CopyTo(desconocido, celda);
            // After the first upload Html is the result page, so the page is loaded again to post
            // a fresh form.
            web.Abrir("/WebDirectorio/CambioProfRegPetmasivo.aspx");
            web.EnviarArchivo(P + "fupArchivoCargar", "ProfRegMasivo.xls", desconocido, P + "BtnAdjuntarArchivo", "Cargar archivo");
            // Only one of the two rows now names a known professional, so the count drops to 1,
            // while PXLS-M2 still ends up with the professional.
            Assert.Contains("Actualizados con exito en 1 peticiciones del archivo", web.Html);
            Assert.Equal(profesional, Campo("idProfesional_Reportado_en", "PXLS-M2"));
        }

        [Fact]
        public void BulkRoutingRoutesEachPetitionAndListsTheUnknown()
        {
            Datos.PeticionesConCodigo(null, "PXLS-D1", "PXLS-D2");
            long profesional = Datos.Profesional("71000002", 102);
            Navegador web = Abrir("direcciona", 1023, "DireccionamientoMasivo.aspx");
            web.EnviarArchivo(P + "fupArchivoCargar", "Direccionar.xls", Archivo("Direccionar.xls"), P + "BtnAdjuntarArchivo", "Cargar archivo");
            // The fixture has three rows, and one code has no petition. That code is listed as not
            // routed, and the other two must carry the professional, state, branch and routing
            // note.
            Assert.Contains("con exito 2 de 3", web.Html);
            Assert.Contains("Peticiones no Direccionadas:  ,PXLS-NOEXISTE", web.Html);
            foreach (string codigo in new[] { "PXLS-D1", "PXLS-D2" })
            {
                Assert.Equal(profesional, Campo("IDPROPROFESIONAL", codigo));
                Assert.Equal(121281787192187, Campo("idAcpEstado", codigo));
                Assert.Equal(102, Campo("ARB_CONT_DIRECCIONADO_A", codigo));
                Assert.Contains("direccionada a la sucursal: 11002--CENTRO ZONAL KENNEDY", (string)Datos.Consulta(
                    "SELECT a.descripcion FROM AcpActuacion a JOIN BenCaso c ON c.idBenCaso = a.idBenCaso WHERE c.codigoCaso = @c AND a.idAcpTipoActuacion = 121281828348457", "@c", codigo).Rows[0][0]);
            }

            // A one-byte file named .txt must be refused before any row is read.
            web.EnviarArchivo(P + "fupArchivoCargar", "peticiones.txt", new byte[] { 65 }, P + "BtnAdjuntarArchivo", "Cargar archivo");
            Assert.Contains("El archivo seleccionado no es de tipo Excel xls", web.Html);
        }

        [Fact]
        public void BulkClosingClosesEachPetitionAndAsksForAFile()
        {
            Datos.PeticionesConCodigo(null, "PXLS-C1");
            Datos.Profesional("71000002", 102);
            Navegador web = Abrir("cierra", 1024, "CierreMasivoPeticiones.aspx");
            // Posting without a file must produce the client alert instead of processing anything.
            web.Enviar(P + "BtnAdjuntarArchivo", "Cargar archivo");
            Assert.Contains("alert('No se ha seleccionado ningún archivo.');", web.Html);
            web.EnviarArchivo(P + "fupArchivoCargar", "Cierre.xls", Archivo("Cierre.xls"), P + "BtnAdjuntarArchivo", "Cargar archivo");
            // As with routing, one row names a missing petition. Only PXLS-C1 is closed, and it
            // gets a closing note.
            Assert.Contains("Peticiones Cerradas  con exito 1 de 2", web.Html);
            Assert.Contains("Peticiones no Cerradas:  ,PXLS-NOEXISTE", web.Html);
            Assert.Equal(121281795601556, Campo("idAcpEstado", "PXLS-C1"));
            Assert.Equal("Cierre por ticket", Datos.Consulta(
                "SELECT a.descripcion FROM AcpActuacion a JOIN BenCaso c ON c.idBenCaso = a.idBenCaso WHERE c.codigoCaso = @c AND a.idAcpTipoActuacion = 121281887053114", "@c", "PXLS-C1").Rows[0][0]);
        }
    }
}
