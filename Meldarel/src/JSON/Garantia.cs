/*
 * Groups nineteen separately typed components into one object, each held in a private field and
 * exposed by a same-named get/set property. No property reads, creates or checks another, so every
 * component stays null until a caller assigns it, and a partly filled instance is accepted.
 * Accessors written with and without this. behave identically.
 */
using RestSharp;

namespace Meldarel.JSON
{
    public class Garantia
    {
        /// <summary>
        /// The fields have no initializers, so each reference begins as null; code reading a
        /// property must allow for an unset component.
        /// </summary>
        private APP _app;
        private APPDmh _appDmh;
        private Assist24h _assist24H;
        private Blindagem _blindagem;
        private Carroceria _carroceria;
        private CarroReserva _carroReserva;
        private DespesaExtra _despesaExtra;
        private DiariasIndisp _diariasIndisp;
        private DMO _dmo;
        private Estepe _estepe;
        private Vidro _vidro;
        private SaldoFinanc _saldoFinanc;
        private ValorNovo _valorNovo;
        private TetoSolar _tetoSolar;
        private FarolAuxiliar _farolAuxiliar;
        private ParaChoque _paraChoque;
        private LanternasFaroisRetrovisor _lanternasFaroisRetrovisor;
        private RCFDanosCorporais _RCFDanosCorporais;
        private RCFDanosMateriais _RCFDanosMateriais;

        /// <summary>
        /// Each property shares its name with its type, as APP does here; inside the class C#
        /// decides by context whether such a name means the type or the property, so renaming
        /// either one can change which of them existing references bind to.
        /// </summary>
        public APP APP
        {
            get { return this._app; }
            set { this._app = value; }
        }

        public APPDmh APPDmh
        {
            get { return this._appDmh; }
            set { this._appDmh = value; }
        }

        /// <summary>
        /// The field spells 24H with a capital H while the property and type use 24h; only the
        /// property name is visible outside the class.
        /// </summary>
        public Assist24h Assist24h
        {
            get { return this._assist24H; }
            set { this._assist24H = value; }
        }

        public Blindagem Blindagem
        {
            get { return this._blindagem; }
            set { this._blindagem = value; }
        }

        /// <summary>
        /// From here on several accessors omit this., which reaches the same field.
        /// </summary>
        public Carroceria Carroceria
        {
            get { return _carroceria; }
            set { _carroceria = value; }
        }

        public CarroReserva CarroReserva
        {
            get { return _carroReserva; }
            set { _carroReserva = value; }
        }

        public DespesaExtra DespesaExtra
        {
            get { return this._despesaExtra; }
            set { this._despesaExtra = value; }
        }

        public DiariasIndisp DiariasIndisp
        {
            get { return this._diariasIndisp; }
            set { this._diariasIndisp = value; }
        }

        public DMO DMO
        {
            get { return this._dmo; }
            set { this._dmo = value; }
        }

        public Estepe Estepe
        {
            get { return this._estepe; }
            set { this._estepe = value; }
        }

        public Vidro Vidro
        {
            get { return this._vidro; }
            set { this._vidro = value; }
        }

        public SaldoFinanc SaldoFinanc
        {
            get { return this._saldoFinanc; }
            set { this._saldoFinanc = value; }
        }

        public ValorNovo ValorNovo
        {
            get { return this._valorNovo; }
            set { this._valorNovo = value; }
        }

        public TetoSolar TetoSolar
        {
            get { return _tetoSolar; }
            set { _tetoSolar = value; }
        }

        public FarolAuxiliar FarolAuxiliar
        {
            get { return _farolAuxiliar; }
            set { _farolAuxiliar = value; }
        }

        public ParaChoque ParaChoque
        {
            get { return _paraChoque; }
            set { _paraChoque = value; }
        }

        public LanternasFaroisRetrovisor LanternasFaroisRetrovisor
        {
            get { return _lanternasFaroisRetrovisor; }
            set { _lanternasFaroisRetrovisor = value; }
        }

        /// <summary>
        /// These two backing fields break the lower-camel pattern of the others, but they are
        /// private, so their names do not affect callers.
        /// </summary>
        public RCFDanosCorporais RCFDanosCorporais
        {
            get { return _RCFDanosCorporais; }
            set { _RCFDanosCorporais = value; }
        }

        public RCFDanosMateriais RCFDanosMateriais
        {
            get { return _RCFDanosMateriais; }
            set { _RCFDanosMateriais = value; }
        }
    }
}
