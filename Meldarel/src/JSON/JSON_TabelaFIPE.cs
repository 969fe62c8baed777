/*
 * Defines the shapes for a FIPE table query. CJSON_TabelaFIPE_Request holds the query parameters,
 * and CJSON_TabelaFipe_Response and CJSON_TabelaFIPE_FIPEAPIAPPSPOT are two differently shaped
 * results. CJSON_TabelaFIPE_TabelaReferencia pairs an int code with a month string. Both result
 * classes keep their monetary-looking values (valor, preco) as strings. No class here validates or
 * converts anything, and each property only reads or writes its private field.
 */
namespace Meldarel.JSON
{
    /// <summary>
    /// Its property names use snake_case (fipe_codigo, ano_modelo), unlike the camelCase of the
    /// other classes in this file. Every member is a string except time, which is a float.
    /// </summary>
    public class CJSON_TabelaFIPE_FIPEAPIAPPSPOT
    {
        string _referencia;
        string _fipeCodigo;
        string _preco;
        string _name;
        string _key;
        /// <summary>
        /// A float keeps about seven significant digits, so for a value such as 12345678.9 only
        /// about the first seven digits are kept.
        /// </summary>
        float _time;
        string _anoModelo;
        string _combustivel;
        string _id;
        string _marca;

        public string referencia
        {
            get => _referencia;
            set => _referencia = value;
        }

        public string fipe_codigo
        {
            get => _fipeCodigo;
            set => _fipeCodigo = value;
        }

        public string preco
        {
            get => _preco;
            set => _preco = value;
        }

        public string name
        {
            get => _name;
            set => _name = value;
        }

        public string key
        {
            get => _key;
            set => _key = value;
        }

        public float time
        {
            get => _time;
            set => _time = value;
        }

        public string ano_modelo
        {
            get => _anoModelo;
            set => _anoModelo = value;
        }

        public string combustivel
        {
            get => _combustivel;
            set => _combustivel = value;
        }

        public string id
        {
            get => _id;
            set => _id = value;
        }

        public string marca
        {
            get => _marca;
            set => _marca = value;
        }

        public CJSON_TabelaFIPE_FIPEAPIAPPSPOT()
        {
        }
    }

    /// <summary>
    /// Offers two constructors. The parameterless one leaves the three ints at 0 and the two
    /// strings null; the other sets all five values at once.
    /// </summary>
    public class CJSON_TabelaFIPE_Request
    {
        int _codigoTabelaReferencia;
        int _codigoTipoVeiculo;
        int _anoModelo;
        string _modeloCodigoExterno;
        string _tipoConsulta;

        public int codigoTabelaReferencia
        {
            get => _codigoTabelaReferencia;
            set => _codigoTabelaReferencia = value;
        }

        public int codigoTipoVeiculo
        {
            get => _codigoTipoVeiculo;
            set => _codigoTipoVeiculo = value;
        }

        public int anoModelo
        {
            get => _anoModelo;
            set => _anoModelo = value;
        }

        public string modeloCodigoExterno
        {
            get => _modeloCodigoExterno;
            set => _modeloCodigoExterno = value;
        }

        public string tipoConsulta
        {
            get => _tipoConsulta;
            set => _tipoConsulta = value;
        }

        public CJSON_TabelaFIPE_Request()
        {
        }

        /// <summary>
        /// Assigns through the public setters, which store each argument unchanged. For example,
        /// (5, 1, 2020, "x", "y") yields exactly those five values in the same order.
        /// </summary>
        public CJSON_TabelaFIPE_Request(
            int codigoTabelaReferencia,
            int codigoTipoVeiculo,
            int anoModelo,
            string modeloCodigoExterno,
            string tipoConsulta)
        {
            this.codigoTabelaReferencia = codigoTabelaReferencia;

            this.codigoTipoVeiculo = codigoTipoVeiculo;

            this.anoModelo = anoModelo;

            this.modeloCodigoExterno = modeloCodigoExterno;

            this.tipoConsulta = tipoConsulta;
        }
    }

    public class CJSON_TabelaFipe_Response
    {
        string _valor;
        string _marca;
        string _modelo;
        /// <summary>
        /// Here anoModelo is an int, while the matching ano_modelo in
        /// CJSON_TabelaFIPE_FIPEAPIAPPSPOT is a string, so copying between the two requires a
        /// conversion.
        /// </summary>
        int _anoModelo;
        string _combustivel;
        string _codigoFipe;
        string _mesReferencia;
        string _autenticacao;
        int _tipoVeiculo;
        string _siglaCombustivel;

        public string valor
        {
            get => _valor;
            set => _valor = value;
        }

        public string marca
        {
            get => _marca;
            set => _marca = value;
        }

        public string modelo
        {
            get => _modelo;
            set => _modelo = value;
        }

        public int anoModelo
        {
            get => _anoModelo;
            set => _anoModelo = value;
        }

        public string combustivel
        {
            get => _combustivel;
            set => _combustivel = value;
        }

        public string codigoFipe
        {
            get => _codigoFipe;
            set => _codigoFipe = value;
        }

        public string mesReferencia
        {
            get => _mesReferencia;
            set => _mesReferencia = value;
        }

        public string autenticacao
        {
            get => _autenticacao;
            set => _autenticacao = value;
        }

        public int tipoVeiculo
        {
            get => _tipoVeiculo;
            set => _tipoVeiculo = value;
        }

        public string siglaCombustivel
        {
            get => _siglaCombustivel;
            set => _siglaCombustivel = value;
        }

        /// <summary>
        /// This property appears above its backing field _dataConsulta. Member order inside a C#
        /// class has no effect, so it behaves like the other properties.
        /// </summary>
        public string dataConsulta
        {
            get => _dataConsulta;
            set => _dataConsulta = value;
        }

        string _dataConsulta;

        public CJSON_TabelaFipe_Response()
        {
        }
    }

    /// <summary>
    /// Pairs an int codigo with a mes string. A new instance starts with 0 and null, and either
    /// value can be replaced freely.
    /// </summary>
    public class CJSON_TabelaFIPE_TabelaReferencia
    {
        int _codigo;
        string _mes;

        public int codigo
        {
            get => _codigo;
            set => _codigo = value;
        }

        public string mes
        {
            get => _mes;
            set => _mes = value;
        }

        public CJSON_TabelaFIPE_TabelaReferencia()
        {
        }
    }
}
