/*
 * Describes the insured-party body of the DadosSegurado_TokioApolices response, mapping each JSON
 * key to a same-named auto-property with no conversion. Phone, document and postal numbers are
 * integers while dddCel is a string, so each field's type decides which JSON values it accepts.
 */
using System;

namespace Meldarel.JSON
{
    /// <summary>
    /// <b>Entidade:</b> DadosSegurado_TokioApolicesResponse
    /// <b> Descrição:</b> Entidade responsavel por configurar como eh esperado o body de resposta para Application name = DadosSegurado_TokioApolices
    /// </summary>	
    public class DadosSegurado_TokioApolicesResponse
    {
        public int cdTpEnvio { get; set; }
        public string cidade { get; set; }
        public string numero { get; set; }
        /// <summary>
        /// A JSON null for a non-nullable number like this makes Newtonsoft deserialization fail,
        /// while an absent key leaves it at zero.
        /// </summary>
        public Int64 nrCel { get; set; }
        public string bairro { get; set; }
        public int numDDD { get; set; }
        public string tpPessoa { get; set; }
        public string profissao { get; set; }
        public string nome { get; set; }
        public string estadoCivil { get; set; }
        /// <summary>
        /// As an Int32, a CEP keeps only its numeric value, so a leading zero in the source is not
        /// held.
        /// </summary>
        public Int32 CEP { get; set; }
        public string UF { get; set; }
        public Int64 CNPJCPF { get; set; }
        public string dddCel { get; set; }
        public string complemento { get; set; }
        public string faixaRendaMinimo { get; set; }
        public Int64 nrTel { get; set; }
        public string faixaRendaMaximo { get; set; }
        public string envioCorrespondencia { get; set; }
        public string logradouro { get; set; }
        public long dtNascimento { get; set; }
        public string sexo { get; set; }
        public string email { get; set; }
        public Int64 tpDocumento { get; set; }
        public string dcrTpDocumento { get; set; }
        public Int64 nrDocumento { get; set; }
        public string dsOrgaoEmissor { get; set; }
        public long dtDoctoExpedicao { get; set; }
    }
}
