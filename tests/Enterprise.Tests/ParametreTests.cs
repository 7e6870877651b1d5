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
            Assert.Equal(string.Format("{0:n3}", 1234.5m), p.FormatDecimal(1234.5m));
            Assert.Equal("", CurrentUser.Params.GetString("ParamsolPayLogin"));
        }
    }
}
