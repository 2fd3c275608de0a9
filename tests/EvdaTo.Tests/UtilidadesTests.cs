/*
 * Checks the JalmeRen string and date helpers in isolation.
 */
using System;
using JalmeRen;
using Xunit;

namespace EvdaTo.Tests
{
    public class UtilidadesTests
    {
        [Fact]
        public void ConvertirFechaReadsMonthDayYear()
        {
            // The text is read month first: 11/03/2014 becomes 3 November 2014.
            Assert.Equal(new DateTime(2014, 11, 3), CALMEVIAUtilidades.ConvertirFecha("11/03/2014"));
        }

        [Fact]
        public void CalcularHashMD5GivesTheMd5HexThatSignInCompares()
        {
            Assert.Equal("c93ccd78b2076528346216b3b2f701e6", CALMEVIAUtilidades.CalcularHashMD5("admin1234"));
        }

        [Fact]
        public void DarFormatoMensajeErrorRemovesBreaksAndQuotes()
        {
            // Carriage returns, line feeds and double quotes each become a space, so the break
            // gives two spaces and the quoted 2 gains a space on each side.
            Assert.Equal("linea 1  linea  2 ", CALMEVIAUtilidades.DarFormatoMensajeError("linea 1\r\nlinea \"2\""));
        }

        [Fact]
        public void IsMailChecksTheAddressSyntax()
        {
            Assert.True(CALMEVIAUtilidades.IsMail("ana.perez@calmevia.gov.co"));
            Assert.False(CALMEVIAUtilidades.IsMail("ana.perez@"));
            Assert.False(CALMEVIAUtilidades.IsMail("ana perez@calmevia.gov.co"));
        }
    }
}
