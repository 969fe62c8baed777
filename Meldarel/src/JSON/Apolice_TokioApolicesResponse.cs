/*
 * Holds one record's values as plain data. Each public property reads and writes its own private
 * field with no checks, conversion or shared state, so a value comes back exactly as it was set.
 * The lists and the nested insured object are never created here, so they stay null until
 * something assigns them. The numeric fields start at zero.
 */
using System.Collections.Generic;

namespace Meldarel.JSON
{
    public class Apolice_TokioApolicesResponse
    { 
        private string _numApol;
        private int _numEndos;
        private long _cpfCnpjCorretor;
        private long _data;
        /// <summary>
        /// Each list field stays null until assigned. Callers should test for null before
        /// iterating, because an absent list and an empty list are different states here.
        /// </summary>
        private List<DadosGerais_TokioApolicesResponse> _dadosGerais;
        private List<DadosCorretagem_TokioApolicesResponse> _dadosCorretagem;
        private int _ramoPrincipal;
        /// <summary>
        /// This is a single nested object rather than a list, so it is either one instance or null.
        /// </summary>
        private DadosSegurado_TokioApolicesResponse _dadosSegurado;
        private string _nmCorretor;
        private long _dtAlt;
        private List<Auto_TokioApolicesResponse> _auto;
        private long _dataReferencia;
        private long _numProp;
        private List<Imovel_TokioApolicesResponse> _imovel;
        private List<Demais_TokioApolicesResponse> _demais;
        private string _lote;
        private List<DadosParcelaPremioEComissao_TokioApolicesResponse> _dadosParcelaPremioEComissao;
        private string _cdCorretor;
        private string _cdChaveOperadora;
        private string _drcOrigemVenda;
        private string _origem;
        private List<Aluguel_TokioApolicesResponse> _aluguel;
        private List<RiscosDiversos_TokioApolicesResponse> _riscosDiversos;
        private List<Vida_TokioApolicesResponse> _vida;
        private List<Agrosafra_TokioApolicesResponse> _agrosafra;
        private List<VidasAffinity_TokioApolicesResponse> _vidasAffinity;

		/// <summary>
		/// The property names, not the field names, are the public surface. No attributes are
		/// shown, so a name-based serializer would use these exact names. Mixed casing such as
		/// numApol, CPFCNPJCorretor and LOTE therefore has to stay as written.
		/// </summary>
		public string numApol { get => _numApol; set => _numApol = value; }
		/// <summary>
		/// numero de endosso
		/// </summary>
		public int numEndos { get => _numEndos; set => _numEndos = value; }
		/// <summary>
		/// A long keeps only the numeric value, so any leading zeros in the number are not kept;
		/// for example, 01234 reads back as 1234.
		/// </summary>
		public long CPFCNPJCorretor { get => _cpfCnpjCorretor; set => _cpfCnpjCorretor = value; }
		/// <summary>
		/// data da operacao da apolice
		/// </summary>
		public long data { get => _data; set => _data = value; }
		public List<DadosGerais_TokioApolicesResponse> DadosGerais { get => _dadosGerais; set => _dadosGerais = value; }
		public List<DadosCorretagem_TokioApolicesResponse> DadosCorretagem { get => _dadosCorretagem; set => _dadosCorretagem = value; }
		public int ramoPrincipal { get => _ramoPrincipal; set => _ramoPrincipal = value; }
        public DadosSegurado_TokioApolicesResponse DadosSegurado { get => _dadosSegurado; set => _dadosSegurado = value; }
		/// <summary>
		/// retorna o nome do corretor
		/// </summary>
		public string nmCorretor { get => _nmCorretor; set => _nmCorretor = value; }
		/// <summary>
		/// Data da alteração do endosso
		/// </summary>
		public long dtAlt { get => _dtAlt; set => _dtAlt = value; }
        public List<Auto_TokioApolicesResponse> Auto { get => _auto; set => _auto = value; }
		public long dataReferencia { get => _dataReferencia; set => _dataReferencia = value; }
		public long numProp { get => _numProp; set => _numProp = value; }
        public List<Imovel_TokioApolicesResponse> Imovel { get => _imovel; set => _imovel = value; }
		public List<Demais_TokioApolicesResponse> Demais { get => _demais; set => _demais = value; }
		public string LOTE { get => _lote; set => _lote = value; }
		/// <summary>
		/// The property name differs from its backing field by a leading I, so any lookup by name
		/// must use IDadosParcelaPremioEComissao.
		/// </summary>
		public List<DadosParcelaPremioEComissao_TokioApolicesResponse> IDadosParcelaPremioEComissao { get => _dadosParcelaPremioEComissao; set => _dadosParcelaPremioEComissao = value; }
		/// <summary>
		/// código do corretor
		/// </summary>
		public string cdCorretor { get => _cdCorretor; set => _cdCorretor = value; }
		public string cdChaveOperadora { get => _cdChaveOperadora; set => _cdChaveOperadora = value; }
		public string drcOrigemVenda { get => _drcOrigemVenda; set => _drcOrigemVenda = value; }
		public string ORIGEM { get => _origem; set => _origem = value; }
		public List<Aluguel_TokioApolicesResponse> Aluguel { get => _aluguel; set => _aluguel = value; }
        public List<RiscosDiversos_TokioApolicesResponse> RiscosDiversos { get => _riscosDiversos; set => _riscosDiversos = value; }
        public List<Vida_TokioApolicesResponse> Vida { get => _vida; set => _vida = value; }
        public List<Agrosafra_TokioApolicesResponse> Agrosafra { get => _agrosafra; set => _agrosafra = value; }
        /// <summary>
        /// This follows the same rule as the other lists: it is null until set.
        /// </summary>
        public List<VidasAffinity_TokioApolicesResponse> VidasAffinity { get => _vidasAffinity; set => _vidasAffinity = value; }
    }
}
