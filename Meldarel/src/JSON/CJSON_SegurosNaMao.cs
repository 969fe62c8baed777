/*
 * Defines plain data shapes for an auto insurance calculation: an insured Segurado with an address
 * and three phone records, a QAR holding a list of Condutor drivers, and the vehicle, product,
 * broker and coverage. CItemCalculo summarizes one stored calculation. The classes carry no logic,
 * and nesting follows the property types, so a Segurado serialized with default settings produces
 * nested objects named after its properties. Most dates here are strings, so their format is left
 * to whoever fills them.
 */
using System;
using System.Collections.Generic;

namespace Meldarel.JSON
{
    #region Classes para SegurosNaMao
    public class CItemCalculo
    {
        public int NumCalculoAuto { get; set; }

        public DateTime DataHoraCalculo { get; set; }

        public String NomeSegurado { get; set; }

        public String ModeloVeiculo { get; set; }

        public String PlacaVeiculo { get; set; }

        /// <summary>
        /// Nullable, so a calculation without a proposal keeps null instead of 0.
        /// </summary>
        public Nullable<int> NumPropostaAuto { get; set; }
    }
    /// <summary>
    /// Celular, TelComercial and TelResidencial have identical members but are distinct types, so a
    /// value of one cannot be assigned to a property of another without copying its fields.
    /// </summary>
    public class Celular
    {
        public string DDD { get; set; }

        public string Numero { get; set; }

        public string Ramal { get; set; }
    }

    public class TelComercial
    {
        public string DDD { get; set; }

        public string Numero { get; set; }

        public string Ramal { get; set; }
    }

    public class TelResidencial
    {
        public string DDD { get; set; }

        public string Numero { get; set; }

        public string Ramal { get; set; }
    }

    public class Endereco
    {
        public string Logradouro { get; set; }

        public string Complemento { get; set; }

        public string Bairro { get; set; }

        public string Municipio { get; set; }

        public string CEP { get; set; }

        public string UF { get; set; }

        /// <summary>
        /// This is an integer, so an address number such as "12A" has no place here, and an unset
        /// number defaults to 0.
        /// </summary>
        public int NumeroEndereco { get; set; }
    }

    public class Segurado
    {
        public string Nome { get; set; }

        public string CpfCnpj { get; set; }

        public Celular Celular { get; set; }

        public TelComercial TelComercial { get; set; }

        public TelResidencial TelResidencial { get; set; }

        public Endereco Endereco { get; set; }

        public string Sexo { get; set; }

        public string EstadoCivil { get; set; }

        public string DataDeNascimento { get; set; }

        public string NaturezaDocumento { get; set; }

        public string Identidade { get; set; }

        public string Orgao { get; set; }

        public string DataExpedicao { get; set; }

        public string Profissao { get; set; }

        public string Renda { get; set; }

        public string EMailSegurado { get; set; }

        public string TipoPessoa { get; set; }
    }

    #region Classe QAR
    public class Condutor
    {
        public string Nome { get; set; }

        public string CpfCnpj { get; set; }

        public string Sexo { get; set; }

        public string EstadoCivil { get; set; }

        public string DataNascimento { get; set; }
    }

    public class QAR
    {
        public string TipoQAR { get; set; }

        /// <summary>
        /// The driver list has no initializer and stays null until it is set.
        /// </summary>
        public List<Condutor> Condutor { get; set; }
    }

    #endregion

    #region Classe Veículo
    public class VeiculoSeg
    {
        public string Chassi { get; set; }

        public string Placa { get; set; }

        public string Modelo { get; set; }

        public int AnoModelo { get; set; }

        public string Fabricante { get; set; }

        public string CodigoFipe { get; set; }

        public string Combustivel { get; set; }

        public string UsoDoVeiculo { get; set; }

        public string Categoria { get; set; }

        /// <summary>
        /// ZeroKM is a string while Blindado is a bool, so the two flags are filled and checked
        /// differently.
        /// </summary>
        public string ZeroKM { get; set; }

        public string TipoTransporte { get; set; }

        public bool Blindado { get; set; }
    }
    #endregion

    #region Classe Produto
    public class Produto
    {
        public string TipoProduto { get; set; }

        public string CodigoSUSEP { get; set; }
    }
    #endregion

    #region Classe Corretor
    public class Corretor
    {
        public string Nome { get; set; }

        public string CodigoSUSEP { get; set; }

        public string EstruturaDeVenda { get; set; }

        public string EstruturaDeApoio { get; set; }

        public string AcaoDeApoio { get; set; }

        public string DDD { get; set; }

        /// <summary>
        /// Stored as a double; this type does not fix whether ten percent is written as 10 or as
        /// 0.10.
        /// </summary>
        public double PercentualDeComissao { get; set; }
    }
    #endregion

    #region Classe Cobertura
    public class Cobertura
    {
        public string Tipo { get; set; }

        public double Valor { get; set; }

    }
    #endregion
    #endregion
}
