using System;

namespace Meldarel.JSON
{
    /// <summary>
    /// <b>Entidade:</b> DadosParcelaPremioEComissao_TokioApolicesResponse
    /// <b> Descrição:</b> Uma parcela do prêmio da apólice.
    /// </summary>
    public class DadosParcelaPremioEComissao_TokioApolicesResponse
    {
        public int nrParc { get; set; }
        /// <summary>
        /// Timestamp do vencimento da parcela.
        /// </summary>
        public long dtVencParc { get; set; }
        public string dsFormaCobranca { get; set; }
        public Single premioLiq { get; set; }
        public Single premioTot { get; set; }
        public Single vlrIOF { get; set; }
        public Single vlrJuros { get; set; }
        public Single custoApol { get; set; }
    }
}
