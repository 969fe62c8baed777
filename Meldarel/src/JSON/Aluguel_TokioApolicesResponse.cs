/*
 * Plain data holder whose public properties mirror the keys of one JSON record, read and written
 * through Json.NET by property name because no attributes rename them. Each property only reads or
 * writes its private backing field, with no validation, so whatever the deserializer assigns is
 * kept as is. Numeric members stay 0 and strings stay null when a key is absent.
 */
using Newtonsoft.Json;

namespace Meldarel.JSON
{
    public class Aluguel_TokioApolicesResponse
    {
        private long _numItem;
        public long numItem { get { return _numItem; } set { _numItem = value; } }

        /// <summary>
        /// The start and end of validity are held as raw integers, and this class does no date
        /// conversion, so the meaning of the number is left to the code that reads it.
        /// </summary>
        private long _dtInicioVig;
        public long dtInicioVig { get { return _dtInicioVig; } set { _dtInicioVig = value; } }

        private long _dtTerminoVig;
        public long dtTerminoVig { get { return _dtTerminoVig; } set { _dtTerminoVig = value; } }

        /// <summary>
        /// Because this is a long, a number written with leading zeros loses them: 00123 is kept as
        /// 123 and reads back as 123.
        /// </summary>
        private long _cpfCnpjGarantidoPrincipal;
        public long cpfCnpjGarantidoPrincipal { get { return _cpfCnpjGarantidoPrincipal; } set { _cpfCnpjGarantidoPrincipal = value; } }

        private string _tpGarantidoPrincipal;
        public string tpGarantidoPrincipal { get { return _tpGarantidoPrincipal; } set { _tpGarantidoPrincipal = value; } }

        private string _nomeGarantidoPrincipal;
        public string nomeGarantidoPrincipal { get { return _nomeGarantidoPrincipal; } set { _nomeGarantidoPrincipal = value; } }

        private string _localLogradouroRisco;
        public string localLogradouroRisco { get { return _localLogradouroRisco; } set { _localLogradouroRisco = value; } }

        /// <summary>
        /// The address number and postal code are strings here, so text such as letters is kept and
        /// leading zeros survive.
        /// </summary>
        private string _localNumRisco;
        public string localNumRisco { get { return _localNumRisco; } set { _localNumRisco = value; } }

        private string _localCidadeRisco;
        public string localCidadeRisco { get { return _localCidadeRisco; } set { _localCidadeRisco = value; } }

        private string _localCEPRisco;
        public string localCEPRisco { get { return _localCEPRisco; } set { _localCEPRisco = value; } }

        private string _localUFRisco;
        public string localUFRisco { get { return _localUFRisco; } set { _localUFRisco = value; } }

        private string _indexadorAluguel;
        public string indexadorAluguel { get { return _indexadorAluguel; } set { _indexadorAluguel = value; } }

        private string _assistencia;
        public string assistencia { get { return _assistencia; } set { _assistencia = value; } }

        private string _tpRisco;
        public string tpRisco { get { return _tpRisco; } set { _tpRisco = value; } }

        private string _tipoCobranca;
        public string tipoCobranca { get { return _tipoCobranca; } set { _tipoCobranca = value; } }

        private string _produto;
        public string produto { get { return _produto; } set { _produto = value; } }

        private string _contratoPadrao;
        public string contratoPadrao { get { return _contratoPadrao; } set { _contratoPadrao = value; } }

    }//CLASS Aluguel_TokioApolicesResponse
}//NAMESPACE MELDAREL.JSON
