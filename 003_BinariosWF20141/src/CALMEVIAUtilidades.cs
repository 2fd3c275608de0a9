using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace JalmeRen
{
    public class CALMEVIAUtilidades
    {

        /// <summary>
        /// Función para codificar un mensaje de excepción
        /// </summary>
        /// <param name="mensaje"></param>
        /// <returns></returns>
        public static string DarFormatoMensajeError(string mensaje)
        {

            // "\r\n" becomes two spaces, so "a\r\nb" gives "a  b". The result holds no line breaks
            // or double quotes. A null mensaje throws.
            mensaje = mensaje.Replace("\n", " ");
            mensaje = mensaje.Replace("\r", " ");
            mensaje = mensaje.Replace("\"", " ");
            return mensaje;
        }

        /// <summary>
        /// Función que calcula el Hash MD5 de una cadena
        /// </summary>
        /// <param name="cadena"></param>
        /// <returns></returns>
        public static string CalcularHashMD5(string cadena)
        {
            string resultado = "";
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            byte[] bHash = md5.ComputeHash(
                System.Text.Encoding.Default.GetBytes(cadena));
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            for (int i = 0; i <= bHash.Length - 1; i++)
            {
                // "x2" gives two lowercase hex digits per byte, so the 16 MD5 bytes become 32
                // characters.
                builder.AppendFormat("{0:x2}", bHash[i]);
            }
            resultado = builder.ToString();

            return resultado;
        }

      

        /// <summary>
        /// Valida que el alias de correo cumpla con una sintaxis válida
        /// </summary>
        /// <param name="p_email">La dirección de email a validar</param>
        /// <returns>Indica si la dirección de email es válida</returns>
        public static bool IsMail(string p_email)
        {
            System.Text.RegularExpressions.Regex reg =
            new System.Text.RegularExpressions.Regex("^(([^<>()[\\]\\\\.,;:\\s@\\\"]+(\\.[^<>()[\\]\\\\.,;:\\s@\\\"]+)*)|(\\\".+\\\"))@((\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\])|(([a-zA-Z\\-0-9]+\\.)+[a-zA-Z]{2,}))$");

            // A null p_email makes Regex.IsMatch throw ArgumentNullException.
            return reg.IsMatch(p_email);
        }

        /// <summary>
        /// Convierte una fecha en formato string (MM/dd/yyyy) a DateTime
        /// </summary>
        /// <param name="fecha"></param>
        /// <returns></returns>
        public static DateTime ConvertirFecha(String fecha)
        {
            //Datos de la fecha
            int anio = int.Parse(fecha.Substring(6, 4));
            // Positions are fixed: month at 0–1, day at 3–4, year at 6–9, and the separators are
            // never checked. A shorter string, non-digits or an impossible date throw.
            int mes = int.Parse(fecha.Substring(0, 2));
            int dia = int.Parse(fecha.Substring(3, 2));

            return new DateTime(anio, mes, dia);
        }
    }
}
