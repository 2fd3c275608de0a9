/*
 * Drives the migration page of the running site end to end through Navegador, then checks what the
 * pages and the library leave in the admin database. Nueva prepares a migration and returns the
 * browser on the page after the upload. Pasos turns the step log into one short string that the
 * tests compare. Both tests share the database rows and the upload path Archivo, so deleting that
 * file changes what the site finds on the next step.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using JalmeRen;
using Xunit;

namespace EvdaTo.Tests
{
    public class MigracionTests
    {
        /// <summary>
        /// ASP.NET gives controls inside the two nested content placeholders this name prefix.
        /// Posted field names are P plus the user control id plus the control id. The ids passed to
        /// Texto are the same path joined with underscores.
        /// </summary>
        private const string P = "ctl00$ctl00$ContentPlaceHolder1$ContentPlaceHolder1$";
        private const string Pagina = "/WebDirectorio/MigracionML.aspx";
        /// <summary>Where the site saves the upload (RutaArchivoOrigenMigracion, under the site's working directory .run).</summary>
        private static readonly string Archivo = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "..", ".run", "MigracionML", "basedatosCalmevia.mdb");

        /// <summary>Signs in, starts a new migration from a page with none in process, puts the cases that the service would
        /// load (two persons each) and processes the file; returns its id.</summary>
        private static Navegador Nueva(out string id, int casos = 0)
        {
            Datos.ConsultaAdminSIM("UPDATE PreMigracionPGE.ML_Migracion SET Estado = 'Cancelado' WHERE Estado = 'En proceso'; SELECT 1");
            Datos.Usuario("migrador", "clave1", 101);
            Datos.Permiso("migrador", 1033, 1000);
            Navegador web = Navegador.Ingresar("migrador", "clave1");
            web.Abrir(Pagina);
            web.Enviar(P + "Migraciones_Realizadas1$Butt_Nueva_Migracion", "Nueva migración");
            // The id stays a string because it is used both as a SQL parameter and to build the
            // expected HTML text and person documents.
            id = Datos.ConsultaAdminSIM("SELECT Id FROM PreMigracionPGE.ML_Migracion WHERE Estado = 'En proceso'").Rows[0][0].ToString();
            // Case numbers are id * 100 + caso. For example, with id 7 and caso 2 this gives 702,
            // with documents "A72" and "B72". With casos = 0 the loop does not run and no cases
            // are inserted.
            for (int caso = 1; caso <= casos; caso++)
                Datos.ConsultaAdminSIM("INSERT INTO PreMigracionPGE.ML_Casos_Cargados (NumIntIML, Id_Migracion_ML) VALUES (@caso, @id); " +
                    "INSERT INTO PreMigracionPGE.ML_Personas_Caso (NumIntIML, Documento) VALUES (@caso, @a), (@caso, @b); SELECT 1",
                    "@caso", long.Parse(id) * 100 + caso, "@id", id, "@a", "A" + id + caso, "@b", "B" + id + caso);
            // EnviarArchivo posts the form of the current Html, so the page is fetched again to
            // get the upload controls and hidden fields as they stand now that the migration
            // exists.
            web.Abrir(Pagina);
            // The file body is only the ASCII text "Standard Jet DB", which the first test reads
            // back from Archivo. The first test also expects Usuario_Auditoria "MenPGE_Mar_2014",
            // which matches the month and year posted here.
            web.EnviarArchivo(P + "Subir_Archivo_Plano1$dulSubirArchivo", "basedatosCalmevia.mdb", Encoding.ASCII.GetBytes("Standard Jet DB"),
                P + "Subir_Archivo_Plano1$CBoxMes", "Marzo", P + "Subir_Archivo_Plano1$CBoxAnno", "2014",
                P + "Subir_Archivo_Plano1$btnProcesarArchivo", "Procesar el archivo");
            return web;
        }

        /// <summary>
        /// Appends the step number and result with no separator, and separates rows with a space,
        /// in Id order. For example, rows (1, OK), (2, OK), (3, Fallo) give "1OK 2OK 3Fallo". With
        /// no rows the result is empty.
        /// </summary>
        private static string Pasos(string id)
        {
            StringBuilder pasos = new StringBuilder();
            foreach (System.Data.DataRow fila in Datos.ConsultaAdminSIM("SELECT Paso, Resultado FROM Ml_Pasos_Ejecutados WHERE Id_Migracion_ML = @id ORDER BY Id", "@id", id).Rows)
                pasos.Append(fila[0]).Append(fila[1]).Append(' ');
            return pasos.ToString().Trim();
        }

        [Fact]
        public void MigrationRunsEveryStepThroughTheService()
        {
            Navegador web = Nueva(out string id, 2);
            Assert.Equal("Ok", web.Texto("ctl00_ctl00_ContentPlaceHolder1_ContentPlaceHolder1_Subir_Archivo_Plano1_Seleccion_casos"));
            Assert.Equal("Standard Jet DB", File.ReadAllText(Archivo));
            // Case numbers show as id followed by "01" and "02" only because caso is below 10.
            // Singleline lets .* span lines, so the pattern also fixes the order: case 1 and its
            // two persons come before case 2.
            string casos = ">" + id + "01<.*>A" + id + "1<.*>B" + id + "1<.*>" + id + "02<.*>A" + id + "2<.*>B" + id + "2<";
            Assert.Matches(new Regex(casos, RegexOptions.Singleline), web.Html);

            Assert.Matches(new Regex(casos, RegexOptions.Singleline), web.Abrir(Pagina));
            web.Enviar(P + "Premigracion1$Butt_ejecucion_pre", "Ejecutar la premigración");
            Assert.Equal("OK", web.Texto("ctl00_ctl00_ContentPlaceHolder1_ContentPlaceHolder1_Premigracion1_Label_Premigracion"));
            // Each step button is posted from a fresh GET, so the form carries the page state left
            // by the previous step.
            web.Abrir(Pagina);
            web.Enviar(P + "Migracion_produccion11$Butt_ejecucion_pro", "Migrar a producción");
            Assert.Equal("OK", web.Texto("ctl00_ctl00_ContentPlaceHolder1_ContentPlaceHolder1_Migracion_produccion11_Label_Actu_Pos_mig"));

            System.Data.DataRow migracion = Datos.ConsultaAdminSIM("SELECT * FROM PreMigracionPGE.ML_Migracion WHERE Id = @id", "@id", id).Rows[0];
            Assert.Equal("Completado", migracion["Estado"]);
            Assert.Equal("MenPGE_Mar_2014", migracion["Usuario_Auditoria"]);
            Assert.Equal("1OK 2OK 3OK 4OK", Pasos(id));
        }

        [Fact]
        public void AFailedStepIsLoggedAndTheMigrationContinuesAtTheLastOkStep()
        {
            Navegador web = Nueva(out string id);
            File.Delete(Archivo);

            // Only the upload happened, so reopening the page should offer to continue and keep
            // the month chosen in Nueva.
            Assert.Contains("Continuar la migración", web.Abrir(Pagina));
            Assert.Contains("<option selected=\"selected\" value=\"Marzo\">", web.Html);
            web.Enviar(P + "Premigracion1$Butt_ejecucion_pre", "Ejecutar la premigración");
            Assert.StartsWith("EjecutarPremigracionInicialesParametros: no se encontró el archivo de Medicina Legal",
                web.Texto("ctl00_ctl00_ContentPlaceHolder1_ContentPlaceHolder1_Premigracion1_Label_Inici_Parametros"));
            Assert.Equal("1OK 2OK 3Fallo", Pasos(id));
            // The test expects 2, the last step logged OK; the failed step 3 does not count.
            Assert.Equal(2, CALMEVIAOperacionesMigracion.Busca_pasos_Migracion(id));

            // Logging step 3 as OK straight through the library is expected to affect one row.
            // After that the last OK step becomes 3 and the page must render the premigration
            // button disabled. The regex isolates that button's input tag.
            Assert.Equal(1, CALMEVIAOperacionesMigracion.Log_Paso_migracion(3, "OK", long.Parse(id)));
            Assert.Equal(3, CALMEVIAOperacionesMigracion.Busca_pasos_Migracion(id));
            web.Abrir(Pagina);
            Assert.Contains("disabled=\"disabled\"", Regex.Match(web.Html, "<input[^>]*Butt_ejecucion_pre[^>]*>").Value);
        }
    }
}
