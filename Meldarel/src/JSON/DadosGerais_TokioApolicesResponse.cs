/*
 * Describes the general-data body of the DadosGerais_TokioApolices response as plain
 * auto-properties that a JSON serializer fills by matching each property name to a key of the same
 * name. No attributes or converters are applied, so renaming or retyping a property changes which
 * key binds to it and what values it accepts. Numeric and date fields are value types, so absent
 * keys leave them at zero rather than null.
 */
using System;
using Newtonsoft.Json;

namespace Meldarel.JSON
{
    /// <summary>
    /// <b>Entidade:</b> DadosGerais_TokioApolicesResponse
    /// <b> Descrição:</b> Entidade responsavel por configurar como eh esperado o body de resposta para Application name = DadosGerais_TokioApolices
    /// </summary>	
    public class DadosGerais_TokioApolicesResponse 
    {
        /// <summary>
        /// Dates such as this one are held as long integers, and no member here converts them, so
        /// callers must interpret the number themselves.
        /// </summary>
        public long dtInicioVig { get; set; }
        /// <summary>
        /// Upper-case names like NR_ITSEG and CD_NGOCO still bind to their keys, since Newtonsoft
        /// matches property names without regard to case when deserializing.
        /// </summary>
        public long NR_ITSEG { get; set; }
        public string resseguroFacultativo { get; set; }
        /// <summary>
        /// Monetary and percentage values use Single, a 32-bit float with about seven significant
        /// digits, so larger amounts are rounded to that precision.
        /// </summary>
        public Single custoApol { get; set; }
        public string tpApol { get; set; }
        public string dcrProduto { get; set; }
        public int qtdParc { get; set; }
        public long CD_NGOCO { get; set; }
        public string prazoVig { get; set; }
        public Single IOF { get; set; }
        public Single premioLiq { get; set; }
        public string apoliceAberta { get; set; }
        public string cdSusepCiaRenov { get; set; }
        public Single juros { get; set; }
        public long dtTeminoVig { get; set; }
        public long dtEmis { get; set; }
        public int cdProduto { get; set; }
        public Single vlrComissao { get; set; }
        public Single premioTot { get; set; }
        public Single prComis { get; set; }
        public string documentoIndividual { get; set; }
        public string contaFaturaMensal { get; set; }
        public string moeda { get; set; }
        public string produtor { get; set; }
        public string sucursal { get; set; }
        public long dtVencPrimParc { get; set; }
        public string tpProp { get; set; }
        public string tpSeguro { get; set; }
        public long dtProp { get; set; }
        public long dtEmisEndo { get; set; }
        public long cdEstipulante { get; set; }
        public string cdParceiroNegocio { get; set; }
        public string tpEndosso { get; set; }
        public string dcrTipoEndosso { get; set; }
        public long dtInicioVigEndos { get; set; }
        public long dtFimVigEndos { get; set; }
        public string tpComplementoEndos { get; set; }
        public Single premioCancelado { get; set; }
        public Single premioEstimado { get; set; }
        public string comissaoAntecipada { get; set; }
        public string numApoliceRenov { get; set; }
        public string situacaoApolEndos { get; set; }
        public string statusProposta { get; set; }
        public long dtCancelamento { get; set; }
        public long dtRecusa { get; set; }
        public string motivoRecusa { get; set; }
        public string motivoCancelamento { get; set; }
        public Single percentualAgenciamento { get; set; }
        public Single valorAgenciamento { get; set; }
        public Single prDesconto { get; set; }
        public int nrVidas { get; set; }
        public string agenciaVendedora { get; set; }
        public string contaCorrenteCanal { get; set; }
        public string matriculaVendedor { get; set; }
        /// <summary>
        /// Int64 is the same type as long, so cdSubProduto behaves like the other long fields.
        /// </summary>
        public Int64 cdSubProduto { get; set; }
        public string dcrSubProduto { get; set; }
    }
}
