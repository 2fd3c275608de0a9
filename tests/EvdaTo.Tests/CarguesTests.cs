using System;
using System.Data;
using JalmeRen;
using Xunit;

namespace EvdaTo.Tests
{
    public class CarguesTests
    {
        private const string P = "ctl00$ContentPlaceHolder1$";

        private static Navegador Cargar(string pagina, long menu, string combo, string boton, string valor)
        {
            Datos.Usuario("cargador", "clave1", 101);
            Datos.Permiso("cargador", menu, 1000);
            Navegador web = Navegador.Ingresar("cargador", "clave1");
            web.Abrir("/WebDirectorio/" + pagina);
            web.Enviar(P + combo, valor, P + boton + ".x", "3", P + boton + ".y", "3");
            return web;
        }

        private static DataTable Produccion(string sql, string valor) => Datos.Consulta(sql, "@v", valor);

        /// <summary>Removes what an earlier run loaded into production, through the data layer's own removals.</summary>
        private static void QuitarTipo(string codigo, string plantilla)
        {
            foreach (DataRow tipo in Produccion("SELECT idAcpTipoActuacion FROM AcpTipoActuacion WHERE codigoTipoActuacion = @v", codigo).Rows)
            {
                Datos.Consulta("DELETE FROM AcpActuacionAutomatica WHERE idAcpTipoActuacionPadre = @v; SELECT 1", "@v", tipo[0]);
                CALMEVIAOperacionesActuaciones.BorraTipoActuación(Convert.ToInt64(tipo[0]));
            }
            foreach (DataRow p in Produccion("SELECT IdAcpPlantilla FROM AcpPlantilla WHERE NombrePlantilla = @v", plantilla).Rows)
                CALMEVIAOperacionesActuaciones.BorraPlantilla(Convert.ToInt64(p[0]));
        }

        [Fact]
        public void LoadAnActuacionTypeWithItsTemplateOrRollBack()
        {
            QuitarTipo("AAC-020", "Plantilla visita domiciliaria");
            QuitarTipo("AAC-021", "Plantilla revisión");

            Assert.Contains("Actuación Cargada Con Exito en SIM Producción", Cargar("CargueActuaciones.aspx", 1030, "CBoxactuaciones", "IbtAgregarActuacion", "300").Html);
            DataRow tipo = Produccion("SELECT t.idAcpTipoActuacion, t.nombreTipoActuacion, c.nombreCarpeta, a.nombreAtributo, v.nombreValorPermitidoLista FROM AcpTipoActuacion t " +
                "JOIN AcpPlantilla p ON p.IdAcpPlantilla = t.idAcpPlantilla JOIN AcpCarpeta c ON c.idAcpPlantilla = p.IdAcpPlantilla JOIN AcpAtributo a ON a.idAcpCarpeta = c.idAcpCarpeta " +
                "JOIN AcpValorPermitidoLista v ON v.idAcpAtributo = a.idAcpAtributo WHERE t.codigoTipoActuacion = @v", "AAC-020").Rows[0];
            Assert.Equal("Visita domiciliaria", tipo["nombreTipoActuacion"]);
            Assert.Equal("Resultado de la visita", tipo["nombreCarpeta"]);
            Assert.Equal("Hallazgo", tipo["nombreAtributo"]);
            Assert.Equal("Riesgo alto", tipo["nombreValorPermitidoLista"]);
            Assert.Equal(2, Datos.Consulta("SELECT * FROM AcpActuacionAutomatica WHERE idAcpTipoActuacionPadre = @t", "@t", tipo["idAcpTipoActuacion"]).Rows.Count);

            Assert.Contains("Actuación ya existe en Producción", Cargar("CargueActuaciones.aspx", 1030, "CBoxactuaciones", "IbtAgregarActuacion", "300").Html);
            Assert.Contains("Error Cargando el Tipo de Actuación", Cargar("CargueActuaciones.aspx", 1030, "CBoxactuaciones", "IbtAgregarActuacion", "301").Html);
            Assert.Empty(Produccion("SELECT * FROM AcpPlantilla WHERE NombrePlantilla = @v", "Plantilla revisión").Rows);
            Assert.Empty(Produccion("SELECT * FROM AcpTipoActuacion WHERE codigoTipoActuacion = @v", "AAC-021").Rows);
        }

        [Fact]
        public void LoadAProfessionalProfileOrRemoveItWhenAnActuacionIsMissing()
        {
            foreach (string codigo in new[] { "PSICOLOGO", "REVISOR" })
                foreach (DataRow perfil in Produccion("SELECT idProPerfilProfesional FROM ProPerfilProfesional WHERE codigoPerfilProfesional = @v", codigo).Rows)
                    CALMEVIAOperacionesPerfilProfesional.BorraPerfil(Convert.ToInt64(perfil[0]));

            Assert.Contains("Perfile Cargado Psicólogo En SIM Producción", Cargar("CargarPerfiles.aspx", 1031, "CBoxPerfil", "IbtAgregarperfil", "10").Html);
            Assert.Equal(2, Produccion("SELECT a.* FROM ProTipoActuacionAutorizada a JOIN ProPerfilProfesional p ON p.idProPerfilProfesional = a.idProPerfilProfesional WHERE p.codigoPerfilProfesional = @v", "PSICOLOGO").Rows.Count);

            Assert.Contains("Actuación AAC-021 No Existe en SIM Producción", Cargar("CargarPerfiles.aspx", 1031, "CBoxPerfil", "IbtAgregarperfil", "11").Html);
            Assert.Empty(Produccion("SELECT * FROM ProPerfilProfesional WHERE codigoPerfilProfesional = @v", "REVISOR").Rows);
        }

        [Fact]
        public void LoadAUserProfileOrRemoveItWhenAProgramIsMissing()
        {
            foreach (string codigo in new[] { "CONSULTA", "AUDITOR" })
                foreach (DataRow perfil in Produccion("SELECT idGenPerfil FROM GenPerfil WHERE codigoPerfil = @v", codigo).Rows)
                    CALMEVIAOperacionesPerfilUsuario.BorraPerfilUsuario(Convert.ToInt64(perfil[0]));

            Assert.Contains("Perfil Usuario:  Consulta de peticiones Cargado en SIM Producción", Cargar("CargePerfilUsuario.aspx", 1032, "CBoxPerfil", "IbtAgregarperfil", "20").Html);
            Assert.Equal(2, Produccion("SELECT p.* FROM GenPermiso p JOIN GenPerfil f ON f.idGenPerfil = p.idGenPerfil WHERE f.codigoPerfil = @v", "CONSULTA").Rows.Count);

            Assert.Contains("Programa Auditoría No Existe en SIM Producción", Cargar("CargePerfilUsuario.aspx", 1032, "CBoxPerfil", "IbtAgregarperfil", "21").Html);
            Assert.Empty(Produccion("SELECT * FROM GenPerfil WHERE codigoPerfil = @v", "AUDITOR").Rows);
        }
    }
}
