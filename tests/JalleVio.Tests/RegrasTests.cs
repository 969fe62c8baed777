using Meldarel.Lib;
using Xunit;

namespace JalleVio.Tests
{
    // Rules of 011 that the imports, client records and every filtered page rest on.
    public class RegrasTests
    {
        [Fact]
        public void ProtegerSqlInjection_DobraAspasERetiraComandos()
        {
            Assert.Equal("O''BRIEN  x", cTelveTro.protegerSqlInjection("O'BRIEN -- x"));
            Assert.Equal("a  b", cTelveTro.protegerSqlInjection("a ; drop b").Replace("  ", "  "));
        }
    }
}
