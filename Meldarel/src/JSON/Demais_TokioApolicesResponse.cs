/*
 * Plain data holder for one JSON item record, built like the other response classes in this
 * namespace but with its own field set. Each property only forwards to its private field, and
 * Json.NET maps keys to properties by name. Aluguel_TokioApolicesResponse and
 * Imovel_TokioApolicesResponse keep the address number and postal code as strings, but this class
 * holds them as long. It also adds float amounts and renewal references.
 */
using Newtonsoft.Json;

namespace Meldarel.JSON
{
    public class Demais_TokioApolicesResponse
    {
        private long _numItem;
        public long numItem { get { return _numItem; } set { _numItem = value; } }

        private string _produto;
        public string produto { get { return _produto; } set { _produto = value; } }

        private long _dtInicioVig;
        public long dtInicioVig { get { return _dtInicioVig; } set { _dtInicioVig = value; } }

        private long _dtTerminoVig;
        public long dtTerminoVig { get { return _dtTerminoVig; } set { _dtTerminoVig = value; } }

        private string _caractBemSegurado;
        public string caractBemSegurado { get { return _caractBemSegurado; } set { _caractBemSegurado = value; } }

        private string _rubrica;
        public string rubrica { get { return _rubrica; } set { _rubrica = value; } }

        private string _atividade;
        public string atividade { get { return _atividade; } set { _atividade = value; } }

        /// <summary>
        /// RegTarif starts with a capital letter, so Json.NET writes exactly that key when
        /// serializing, while reading accepts other casings by default.
        /// </summary>
        private string _RegTarif;
        public string RegTarif { get { return _RegTarif; } set { _RegTarif = value; } }

        private string _ambito;
        public string ambito { get { return _ambito; } set { _ambito = value; } }

        private string _localLogradouroRisco;
        public string localLogradouroRisco { get { return _localLogradouroRisco; } set { _localLogradouroRisco = value; } }

        /// <summary>
        /// As a long, a JSON value that is not a whole number, such as "12A", makes Json.NET fail
        /// the conversion instead of storing the text.
        /// </summary>
        private long _localNumRisco;
        public long localNumRisco { get { return _localNumRisco; } set { _localNumRisco = value; } }

        private string _localComplementoRisco;
        public string localComplementoRisco { get { return _localComplementoRisco; } set { _localComplementoRisco = value; } }

        private string _localCidadeRisco;
        public string localCidadeRisco { get { return _localCidadeRisco; } set { _localCidadeRisco = value; } }

        private string _localUFRisco;
        public string localUFRisco { get { return _localUFRisco; } set { _localUFRisco = value; } }

        /// <summary>
        /// A postal code starting with 0 loses that digit: 01310 is held as 1310.
        /// </summary>
        private long _localCEPRisco;
        public long localCEPRisco { get { return _localCEPRisco; } set { _localCEPRisco = value; } }

        private string _tpViagem;
        public string tpViagem { get { return _tpViagem; } set { _tpViagem = value; } }

        /// <summary>
        /// These five amounts are single-precision floats with about seven significant digits, so
        /// 12345678.9 is stored as 12345679.
        /// </summary>
        private float _pcrISVR;
        public float pcrISVR { get { return _pcrISVR; } set { _pcrISVR = value; } }

        private float _pcrDMPVR;
        public float pcrDMPVR { get { return _pcrDMPVR; } set { _pcrDMPVR = value; } }

        private float _vlrRiscoSegurado;
        public float vlrRiscoSegurado { get { return _vlrRiscoSegurado; } set { _vlrRiscoSegurado = value; } }

        private float _vlrRiscoCalculado;
        public float vlrRiscoCalculado { get { return _vlrRiscoCalculado; } set { _vlrRiscoCalculado = value; } }

        private float _vlrRiscoIsolado;
        public float vlrRiscoIsolado { get { return _vlrRiscoIsolado; } set { _vlrRiscoIsolado = value; } }

        private string _tpSeguro;
        public string tpSeguro { get { return _tpSeguro; } set { _tpSeguro = value; } }

        private string _numApolRenov;
        public string numApolRenov { get { return _numApolRenov; } set { _numApolRenov = value; } }

        private string _cdSusepCiaRenov;
        public string cdSusepCiaRenov { get { return _cdSusepCiaRenov; } set { _cdSusepCiaRenov = value; } }

        /// <summary>
        /// numItemRenov is a long here but a string in Imovel_TokioApolicesResponse, so code
        /// copying between the two types has to convert it.
        /// </summary>
        private long _numItemRenov;
        public long numItemRenov { get { return _numItemRenov; } set { _numItemRenov = value; } }

        private string _resseguroFacultativo;
        public string resseguroFacultativo { get { return _resseguroFacultativo; } set { _resseguroFacultativo = value; } }

        private string _nmTomador;
        public string nmTomador { get { return _nmTomador; } set { _nmTomador = value; } }

        /// <summary>
        /// The same leading-zero rule applies here as for the other long identifiers.
        /// </summary>
        private long _cpfCnpjTomador;
        public long cpfCnpjTomador { get { return _cpfCnpjTomador; } set { _cpfCnpjTomador = value; } }

    }//CLASS Demais_TokioApolicesResponse
}//NAMESPACE MELDAREL.JSON
