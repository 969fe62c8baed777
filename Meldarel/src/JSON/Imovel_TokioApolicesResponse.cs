/*
 * Plain data holder for one JSON item record, and the only one of the three response classes here
 * with a nested collection. Json.NET fills each property by name through its private backing
 * field. There are no checks and no defaults beyond the CLR ones: null for strings and the list, 0
 * for numbers. The address, equipment and renewal fields are strings, while the item number,
 * validity dates and cdImovel are longs and the risk amounts are floats.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Meldarel.JSON
{
    public class Imovel_TokioApolicesResponse
    {
        /// <summary>
        /// The postal code is a string here, unlike the long in Demais_TokioApolicesResponse, so
        /// leading zeros and hyphens are kept as received.
        /// </summary>
        private string _localCEPRisco;
        public string localCEPRisco { get { return _localCEPRisco; } set { _localCEPRisco = value; } }

        /// <summary>
        /// The validity start and end are raw integers with no conversion in this class.
        /// dtTerminoVig sits further down because the members follow no order, and Json.NET does
        /// not rely on member order when reading.
        /// </summary>
        private long _dtInicioVig;
        public long dtInicioVig { get { return _dtInicioVig; } set { _dtInicioVig = value; } }

        private string _localUFRisco;
        public string localUFRisco { get { return _localUFRisco; } set { _localUFRisco = value; } }

        private string _localLogradouroRisco;
        public string localLogradouroRisco { get { return _localLogradouroRisco; } set { _localLogradouroRisco = value; } }

        private string _tpImovel;
        public string tpImovel { get { return _tpImovel; } set { _tpImovel = value; } }

        private string _tpConstrucao;
        public string tpConstrucao { get { return _tpConstrucao; } set { _tpConstrucao = value; } }

        private string _tpRisco;
        public string tpRisco { get { return _tpRisco; } set { _tpRisco = value; } }

        private long _numItem;
        public long numItem { get { return _numItem; } set { _numItem = value; } }

        /// <summary>
        /// List of nested DadosRamo_TokioApolicesResponse records filled from a JSON array. It
        /// stays null, not empty, when the key is absent or null, so iterating it without a check
        /// throws NullReferenceException. The setter stores the list reference as given.
        /// </summary>
        private List<DadosRamo_TokioApolicesResponse> _DadosRamo;
        public List<DadosRamo_TokioApolicesResponse> DadosRamo { get { return _DadosRamo; } set { _DadosRamo = value; } }

        private string _tpPredioConteudo;
        public string tpPredioConteudo { get { return _tpPredioConteudo; } set { _tpPredioConteudo = value; } }

        private string _produto;
        public string produto { get { return _produto; } set { _produto = value; } }

        private string _ocupacao;
        public string ocupacao { get { return _ocupacao; } set { _ocupacao = value; } }

        private string _localNumRisco;
        public string localNumRisco { get { return _localNumRisco; } set { _localNumRisco = value; } }

        private string _localComplementoRisco;
        public string localComplementoRisco { get { return _localComplementoRisco; } set { _localComplementoRisco = value; } }

        private string _localCidadeRisco;
        public string localCidadeRisco { get { return _localCidadeRisco; } set { _localCidadeRisco = value; } }

        private long _dtTerminoVig;
        public long dtTerminoVig { get { return _dtTerminoVig; } set { _dtTerminoVig = value; } }

        /// <summary>
        /// cdImovel is a long, so a JSON value containing letters fails the conversion.
        /// </summary>
        private long _cdImovel;
        public long cdImovel { get { return _cdImovel; } set { _cdImovel = value; } }

        private string _caractBemSegurado;
        public string caractBemSegurado { get { return _caractBemSegurado; } set { _caractBemSegurado = value; } }

        private string _ambitoGeografico;
        public string ambitoGeografico { get { return _ambitoGeografico; } set { _ambitoGeografico = value; } }

        private string _localBairroRisco;
        public string localBairroRisco { get { return _localBairroRisco; } set { _localBairroRisco = value; } }

        private string _atividade;
        public string atividade { get { return _atividade; } set { _atividade = value; } }

        private string _chassiEquip;
        public string chassiEquip { get { return _chassiEquip; } set { _chassiEquip = value; } }

        private string _numMotorEquip;
        public string numMotorEquip { get { return _numMotorEquip; } set { _numMotorEquip = value; } }

        private string _numSerieEquip;
        public string numSerieEquip { get { return _numSerieEquip; } set { _numSerieEquip = value; } }

        private string _fabricEquip;
        public string fabricEquip { get { return _fabricEquip; } set { _fabricEquip = value; } }

        private string _modelEquip;
        public string modelEquip { get { return _modelEquip; } set { _modelEquip = value; } }

        /// <summary>
        /// The equipment's year and invoice date are kept as text, so no format is checked and any
        /// string, including an empty one, is accepted.
        /// </summary>
        private string _anoEquip;
        public string anoEquip { get { return _anoEquip; } set { _anoEquip = value; } }

        private string _numNotaFiscalEquip;
        public string numNotaFiscalEquip { get { return _numNotaFiscalEquip; } set { _numNotaFiscalEquip = value; } }

        private string _dtNotaFiscal;
        public string dtNotaFiscal { get { return _dtNotaFiscal; } set { _dtNotaFiscal = value; } }

        private string _equipFinanciado;
        public string equipFinanciado { get { return _equipFinanciado; } set { _equipFinanciado = value; } }

        private string _equipLocacaoDuranteVig;
        public string equipLocacaoDuranteVig { get { return _equipLocacaoDuranteVig; } set { _equipLocacaoDuranteVig = value; } }

        private string _equipServEmpreitada;
        public string equipServEmpreitada { get { return _equipServEmpreitada; } set { _equipServEmpreitada = value; } }

        /// <summary>
        /// The amounts are floats, which keep about seven significant digits: 1234567.89 becomes
        /// 1234567.875, so values with cents in the millions are not held exactly.
        /// </summary>
        private float _prcSVR;
        public float prcSVR { get { return _prcSVR; } set { _prcSVR = value; } }

        private float _prcDMPVR;
        public float prcDMPVR { get { return _prcDMPVR; } set { _prcDMPVR = value; } }

        private float _vlrRiscoSegurado;
        public float vlrRiscoSegurado { get { return _vlrRiscoSegurado; } set { _vlrRiscoSegurado = value; } }

        private float _vlrRiscoCalculado;
        public float vlrRiscoCalculado { get { return _vlrRiscoCalculado; } set { _vlrRiscoCalculado = value; } }

        private float _vlrRiscoIsolado;
        public float vlrRiscoIsolado { get { return _vlrRiscoIsolado; } set { _vlrRiscoIsolado = value; } }

        /// <summary>
        /// numItemRenov is a string here while numItem is a long, and Demais_TokioApolicesResponse
        /// holds numItemRenov as a long. The same JSON number reads into either type, but a
        /// non-numeric string only fits here.
        /// </summary>
        private string _numItemRenov;
        public string numItemRenov { get { return _numItemRenov; } set { _numItemRenov = value; } }

        private string _cdSusepCiaRenov;
        public string cdSusepCiaRenov { get { return _cdSusepCiaRenov; } set { _cdSusepCiaRenov = value; } }

        /// <summary>
        /// Like the other text flags, resseguroFacultativo is stored as received, with no check of
        /// allowed values.
        /// </summary>
        private string _resseguroFacultativo;
        public string resseguroFacultativo { get { return _resseguroFacultativo; } set { _resseguroFacultativo = value; } }

    }//CLASS Imovel_TokioApolicesResponse
}//NAMESPACE MELDAREL.JSON
