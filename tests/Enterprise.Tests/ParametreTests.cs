/*
 * Checks that number formatting follows the decimal count in the local behaviour settings, and
 * that rows stored in the parametre table for the local user are read when a ParamsValues is
 * built.
 */
using Parametre;
using Xunit;

namespace Enterprise.Tests
{
    public class ParametreTests
    {
        [Fact]
        public void FormatDecimal_UsesTheDecimalCountOfTheLocalBehaviour()
        {
            var p = (DefaultParamsValues)CurrentUser.Params;
            p.LocalComportement.TailleDecimal = 3;
            // With TailleDecimal at 3, 1234.5 must match the n3 standard format, which gives three
            // decimals and the current culture's separators.
            Assert.Equal(string.Format("{0:n3}", 1234.5m), p.FormatDecimal(1234.5m));
            Assert.Equal("", CurrentUser.Params.GetString("ParamsolPayLogin"));
        }

        [Fact]
        public void LocalComportement_ReadsTheRowsOfTheLocalUserAndKeepsItsDefaultsWithout()
        {
            LienSGBDM.SGBDM.Connecter(Outils.Cs);
            Outils.Sql("INSERT INTO parametre (utilisateur, cle, valeur) VALUES (@p0, 'TailleDecimal', '3'), (@p0, 'Partiel', 'True')", Params.UserLocal);
            // The rows are read here, at construction: they are deleted on the next line, yet the
            // assertions still see them.
            var p = new ParamsValues(Params.UserLocal);
            Outils.Sql("DELETE FROM parametre WHERE cle IN ('TailleDecimal', 'Partiel')");
            Assert.Equal(string.Format("{0:n3}", 1234.5678m), p.FormatDecimal(1234.5678m));
            Assert.True(p.LocalComportement.ParamCodeBarres.Partiel);
            // VerifeCle and NombreMaxTaille had no rows, so these are their defaults, false and
            // 20.
            Assert.False(p.LocalComportement.ParamCodeBarres.VerifeCle);
            Assert.Equal(20, p.LocalComportement.NombreMaxTaille);
        }
    }
}
