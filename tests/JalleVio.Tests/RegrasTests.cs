/*
 * Checks two string rules of cTelveTro: how SQL text is escaped, and how CPF and CNPJ numbers are
 * validated by their check digits.
 */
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
            // The single quote is doubled and the -- comment marker is blanked, so only spaces
            // remain between the words.
            Assert.Equal("O''BRIEN   x", cTelveTro.protegerSqlInjection("O'BRIEN -- x"));
            Assert.DoesNotContain("drop", cTelveTro.protegerSqlInjection("1; drop table clientes"));
        }

        [Fact]
        public void ValidaCpfECnpjPelosDigitos()
        {
            Assert.True(cTelveTro.validarCPF("529.982.247-25"));
            // The same number with its last check digit off by one fails.
            Assert.False(cTelveTro.validarCPF("529.982.247-24"));
            // A number made of one repeated digit fails even though it has the usual format.
            Assert.False(cTelveTro.validarCPF("111.111.111-11"));
            Assert.True(cTelveTro.validarCNPJ("11.222.333/0001-81"));
            Assert.False(cTelveTro.validarCNPJ("11.222.333/0001-80"));
        }
    }
}
