/*
 * Carries the logged-in user's identity, location and profile, filled from the first row of the
 * table returned by the login query. The constructor hands the table to MapearDataTable, which can
 * also be called again to refill an existing object.
 */
using System.Data;
namespace JalmeRen
{
    public class CALMEVIAUsuario
    {
        private long idGenUsuario;
        private string nombreCompletoPersona;
        private string nombreUsuario;
        private string password;
        private string centroZonal;
        private string regional;
        private string perfil;
        private string codigoPerfil;

        public long IdGenUsuario
        {
            get { return idGenUsuario; }
            set { idGenUsuario = value; }
        }
        public string NombreCompletoPersona
        {
            get { return nombreCompletoPersona; }
            set { nombreCompletoPersona = value; }
        }
        public string NombreUsuario
        {
            get { return nombreUsuario; }
            set { nombreUsuario = value; }
        }
        public string Password
        {
            get { return password; }
            set { password = value; }
        }
        public string CentroZonal
        {
            get { return centroZonal; }
            set { centroZonal = value; }
        }
        
        public string Regional
        {
            get { return regional; }
            set { regional = value; }
        }

        public string Perfil
        {
            get { return perfil; }
            set { perfil = value; }
        }

        public string CodigoPerfil
        {
            get { return codigoPerfil; }
            set { codigoPerfil = value; }
        }
        
        public CALMEVIAUsuario(DataTable VistaUsuario)
        {
            MapearDataTable(VistaUsuario);
        }
        /// <summary>
        /// A null or empty table leaves every field at its default (0 or null), and long.Parse
        /// throws if idGenUsuario is not numeric.
        /// </summary>
        public void MapearDataTable(DataTable VistaUsuario)
        {
            if (VistaUsuario != null)
            {
                if (VistaUsuario.Rows.Count >= 1)
                {
                    this.idGenUsuario = long.Parse(VistaUsuario.Rows[0]["idGenUsuario"].ToString());
                    this.nombreCompletoPersona = VistaUsuario.Rows[0]["nombresUsuario"].ToString();
                    this.nombreUsuario = VistaUsuario.Rows[0]["codigoUsuario"].ToString();
                    this.CentroZonal = VistaUsuario.Rows[0]["CentroZonal"].ToString();
                    this.Regional = VistaUsuario.Rows[0]["Regional"].ToString();
                    // Perfil gets the query's alias for idGenPerfil, so it holds the profile id as
                    // text.
                    this.Perfil = VistaUsuario.Rows[0]["Perfil"].ToString();
                    this.CodigoPerfil = VistaUsuario.Rows[0]["CodigoPerfil"].ToString();


                    // Password is set to an empty string instead of copying clave, so the stored
                    // hash is not kept on the object.
                    this.Password = "";
                }
            }
        }
    }
}
