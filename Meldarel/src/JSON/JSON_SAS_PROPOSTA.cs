/*
 * Defines the data shapes of a proposal and of an access token. CJSON_SAS_PROPOSTA gathers
 * Segurado, VeiculoSeg, Produto, Corretor, QAR, Cotacao, FormaDePagamento, Renovacao and a list of
 * Equipamento, together with an error list and a status code. Renovacao and Equipamento are its
 * nested parts, and CJSON_SAS_TOKENDEACESSO holds a token with its type and lifetime. All four
 * classes have properties that read and write private fields and parameterless constructors that
 * set nothing, so every reference starts null and every number starts at 0 until it is assigned.
 */
namespace Meldarel.JSON
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Five values about a previous term: four ints and one date kept as a string
    /// (DatFimVigenciaAnterior). That date is never parsed or validated here.
    /// </summary>
    public class Renovacao
    {
        int codClasseBonus;
        int codClasseBonusAnterior;
        /// <summary>
        /// As an int, this holds at most 2,147,483,647, so a longer number cannot be stored in it.
        /// </summary>
        int numApoliceAnterior;
        string datFimVigenciaAnterior;
        int codSeguradoraAnterior;

        public int CodClasseBonus
        {
            get => codClasseBonus;
            set => codClasseBonus = value;
        }

        public int CodClasseBonusAnterior
        {
            get => codClasseBonusAnterior;
            set => codClasseBonusAnterior = value;
        }

        public int NumApoliceAnterior
        {
            get => numApoliceAnterior;
            set => numApoliceAnterior = value;
        }

        public string DatFimVigenciaAnterior
        {
            get => datFimVigenciaAnterior;
            set => datFimVigenciaAnterior = value;
        }

        public int CodSeguradoraAnterior
        {
            get => codSeguradoraAnterior;
            set => codSeguradoraAnterior = value;
        }

        public Renovacao()
        {
        }
    }

    /// <summary>
    /// Only the type code is numeric. The three valor members are strings, so any arithmetic on
    /// them requires the caller to parse them first.
    /// </summary>
    public class Equipamento
    {
        int _codTipoEquipamento;
        string _dscTipoEquipamento;
        string _valorEquipamento;
        string _valorFranquia;
        string _valorPremioEquip;

        public int codTipoEquipamento
        {
            get => _codTipoEquipamento;
            set => _codTipoEquipamento = value;
        }

        public string dscTipoEquipamento
        {
            get => _dscTipoEquipamento;
            set => _dscTipoEquipamento = value;
        }

        public string valorEquipamento
        {
            get => _valorEquipamento;
            set => _valorEquipamento = value;
        }

        public string valorFranquia
        {
            get => _valorFranquia;
            set => _valorFranquia = value;
        }

        public string valorPremioEquip
        {
            get => _valorPremioEquip;
            set => _valorPremioEquip = value;
        }

        public Equipamento()
        {
        }
    }

    /// <summary>
    /// Property names mix casing (numCalculo, CodigoRamo, tipoDocumento, Segurado). Renaming one
    /// changes the name that any name-based mapping would match against.
    /// </summary>
    public class CJSON_SAS_PROPOSTA
    {
        int _numCalculo;
        /// <summary>
        /// This is the only DateTime among the dates; left unset, it reads as DateTime.MinValue.
        /// datInicVigencia and datFimVigencia are raw strings with no parsing.
        /// </summary>
        DateTime _datCalculo;
        string _datInicVigencia;
        string _datFimVigencia;
        string _codigoRamo;
        string _tipoDoCadastro;
        string _tipoDocumento;
        Segurado _segurado;
        VeiculoSeg _veiculoSeg;
        Produto _produto;
        Corretor _corretor;
        QAR _qar;
        Cotacao _cotacao;
        FormaDePagamento _formaDePagamento;
        Renovacao _renovacao;
        /// <summary>
        /// Stays null until assigned, so it must be checked before iterating or adding to it.
        /// </summary>
        List<Equipamento> _equipamento;
        /// <summary>
        /// Errors and StatusCode sit beside the proposal data, so one instance can carry both a
        /// result and its error state. An unset StatusCode reads as 0, and an unset Errors list is
        /// null rather than empty.
        /// </summary>
        List<string> _errors;
        int _statusCode;

        public int numCalculo
        {
            get => _numCalculo;
            set => _numCalculo = value;
        }

        public DateTime datCalculo
        {
            get => _datCalculo;
            set => _datCalculo = value;
        }

        public string datInicVigencia
        {
            get => _datInicVigencia;
            set => _datInicVigencia = value;
        }

        public string datFimVigencia
        {
            get => _datFimVigencia;
            set => _datFimVigencia = value;
        }

        public string CodigoRamo
        {
            get => _codigoRamo;
            set => _codigoRamo = value;
        }

        public string TipoDoCadastro
        {
            get => _tipoDoCadastro;
            set => _tipoDoCadastro = value;
        }

        public string tipoDocumento
        {
            get => _tipoDocumento;
            set => _tipoDocumento = value;
        }

        public Segurado Segurado
        {
            get => _segurado;
            set => _segurado = value;
        }

        public VeiculoSeg VeiculoSeg
        {
            get => _veiculoSeg;
            set => _veiculoSeg = value;
        }

        public Produto Produto
        {
            get => _produto;
            set => _produto = value;
        }

        public Corretor Corretor
        {
            get => _corretor;
            set => _corretor = value;
        }

        public QAR QAR
        {
            get => _qar;
            set => _qar = value;
        }

        public Cotacao Cotacao
        {
            get => _cotacao;
            set => _cotacao = value;
        }

        public FormaDePagamento FormaDePagamento
        {
            get => _formaDePagamento;
            set => _formaDePagamento = value;
        }

        public Renovacao Renovacao
        {
            get => _renovacao;
            set => _renovacao = value;
        }

        public List<Equipamento> Equipamento
        {
            get => _equipamento;
            set => _equipamento = value;
        }

        public List<string> Errors
        {
            get => _errors;
            set => _errors = value;
        }

        public int StatusCode
        {
            get => _statusCode;
            set => _statusCode = value;
        }

        public CJSON_SAS_PROPOSTA()
        {
        }
    }

    /// <summary>
    /// The snake_case names access_token, token_type and expires_in match the field names of an
    /// OAuth 2.0 token response.
    /// </summary>
    public class CJSON_SAS_TOKENDEACESSO
    {
        string _accessToken;
        string _tokenType;
        int _expiresIn;

        public string access_token
        {
            get => _accessToken;
            set => _accessToken = value;
        }

        public string token_type
        {
            get => _tokenType;
            set => _tokenType = value;
        }

        /// <summary>
        /// Stores only the lifetime value, with no time of receipt. Working out when the token
        /// lapses therefore requires recording the moment of receipt elsewhere.
        /// </summary>
        public int expires_in
        {
            get => _expiresIn;
            set => _expiresIn = value;
        }

        public CJSON_SAS_TOKENDEACESSO()
        {
        }
    }
}
