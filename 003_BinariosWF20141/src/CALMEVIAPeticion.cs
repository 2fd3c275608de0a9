/*
 * Holds the data for one request together with the person it benefits, as a serializable record
 * with no logic of its own. Every private field is exposed through a property that simply reads or
 * assigns it. Two fields are public as well, so they can be reached either directly or through
 * their property. Nothing checks or converts values, and nothing depends on the order in which
 * values are set.
 */
using System;

namespace JalmeRen
{
    /// <summary>
    /// Runtime formatters that honour this attribute serialize fields rather than properties and
    /// record them by field name, so renaming or retyping a field changes the stored form, while
    /// renaming a property does not.
    /// </summary>
    [Serializable]
    public class CALMEVIAPeticion
    {
        /// <summary>
        /// There is no constructor, so an unset long stays 0, an unset string stays null and an
        /// unset DateTime stays DateTime.MinValue. Callers cannot tell these defaults apart from
        /// real values.
        /// </summary>
        long idPeticion;
        string numPeticion;
        DateTime fechaRegPeticion;
        string usuarioAuditoriaPeticion;
        string _tipoPet;
        string _estadoPet;
        /// <summary>
        /// The fields from here on describe the beneficiary, while the fields above describe the
        /// request itself.
        /// </summary>
        string usuarioAuditoriaBeneficiario;
        long idBeneficiario;
        long idGenPersona;
        int idTipodocBeneficiario;
        string tipodocumento;
        string numerodocben;
        string nombreBeneficiario;
        string PrimerNombreBen;
        string SegundoNombreBen;
        string PrimerApellidoBen;
        string SegundoApellidoBen;
        string Sexoben;
        string DireccionResidenciaBen;
        string TelefonoResidenciaBen;
        DateTime fechaCreacionBen;
        /// <summary>
        /// The birth date is kept as a string and is never parsed, so any text that is assigned
        /// comes back unchanged. The registration date below, by contrast, is a DateTime.
        /// </summary>
        string _fechaNacBen;
        DateTime _fechaRegBen;
        /// <summary>
        /// This field is public and also wrapped by Regional, so a write through either is seen
        /// through both.
        /// </summary>
        public string _Regional;
        string _NumHistoriaBen;
        string _sucursalBen;
        string _CodigoSucursalBen;
        /// <summary>
        /// This field is also reachable directly and through Permanece, and it is false until
        /// something sets it.
        /// </summary>
        public bool _Permanece;

        #region GETTER_SETTER
        /// <summary>
        /// Setters assign without validation, so negative ids, empty strings and default dates are
        /// all accepted.
        /// </summary>
        public long IdPeticion
        {
            get { return idPeticion; }
            set { idPeticion = value; }
        }

        public string NumPeticion
        {
            get { return numPeticion; }
            set { numPeticion = value; }
        }

        public DateTime FechaRegPeticion
        {
            get { return fechaRegPeticion; }
            set { fechaRegPeticion = value; }
        }

        public string UsuarioAuditoriaPeticion
        {
            get { return usuarioAuditoriaPeticion; }
            set { usuarioAuditoriaPeticion = value; }
        }

        public string TipoPet
        {
            get { return _tipoPet; } set { _tipoPet = value; }
        }

        public string EstadoPet
        {
            get { return _estadoPet; } set { _estadoPet = value; }
        }

        public string UsuarioAuditoriaBeneficiario
        {
            get { return usuarioAuditoriaBeneficiario; }
            set { usuarioAuditoriaBeneficiario = value; }
        }

        public long IdBeneficiario
        {
            get { return idBeneficiario; }
            set { idBeneficiario = value; }
        }

        public long IdGenPersona
        {
            get { return idGenPersona; }
            set { idGenPersona = value; }
        }

        public int IdTipodocBeneficiario
        {
            get { return idTipodocBeneficiario; }
            set { idTipodocBeneficiario = value; }
        }

        public string Tipodocumento
        {
            get { return tipodocumento; }
            set { tipodocumento = value; }
        }

        public string Numerodocben
        {
            get { return numerodocben; }
            set { numerodocben = value; }
        }

        public string NombreBeneficiario
        {
            get { return nombreBeneficiario; }
            set { nombreBeneficiario = value; }
        }

        /// <summary>
        /// From here the lowercase properties wrap capitalized fields, the reverse of the casing
        /// used above. Match each property to its field by its body, not by its name.
        /// </summary>
        public string primernombreben
        {
            get { return PrimerNombreBen; }
            set { PrimerNombreBen = value; }
        }

        public string segundonombreben
        {
            get { return SegundoNombreBen; }
            set { SegundoNombreBen = value; }
        }

        public string primerapellidoben
        {
            get { return PrimerApellidoBen; }
            set { PrimerApellidoBen = value; }
        }

        public string segundoapellidoben
        {
            get { return SegundoApellidoBen; }
            set { SegundoApellidoBen = value; }
        }

        public string sexoben
        {
            get { return Sexoben; }
            set { Sexoben = value; }
        }

        public string direccionresidenciaben
        {
            get { return DireccionResidenciaBen; }
            set { DireccionResidenciaBen = value; }
        }

        public string telefonoresidenciaben
        {
            get { return TelefonoResidenciaBen; }
            set { TelefonoResidenciaBen = value; }
        }

        public DateTime FechaCreacionBen
        {
            get { return fechaCreacionBen; }
            set { fechaCreacionBen = value; }
        }

        /// <summary>
        /// Because this is a string, comparing or sorting birth dates compares text, not dates.
        /// </summary>
        public string FechaNacBen
        {
            get { return _fechaNacBen; }
            set { _fechaNacBen = value; }
        }
        public DateTime FechaRegBen
        {
            get { return _fechaRegBen; }
            set { _fechaRegBen = value; }
        }
        public string NumHistoriaBen
        {
            get { return _NumHistoriaBen; }
            set { _NumHistoriaBen = value; }
        }
        public string SucursalBen
        {
            get { return _sucursalBen; }
            set { _sucursalBen = value; }
        }
        public string CodigoSucursalBen
        {
            get { return _CodigoSucursalBen; }
            set { _CodigoSucursalBen = value; }
        }
        public string Regional
        {
            get { return _Regional; }
            set { _Regional = value; }
        }
        public bool Permanece
        {
            get { return _Permanece; }
            set { _Permanece = value; }
        }
        #endregion
    }
}
