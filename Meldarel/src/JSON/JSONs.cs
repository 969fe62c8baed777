/*
 * Plain data holders, one class per coverage item, each made of private backing fields exposed
 * through get/set properties with no logic, validation or constructors. Every class except Peca
 * and ListaPeca pairs a FlgContratada bool with at least one premium value, plus item-specific
 * limits, counts, plan identifiers or deductibles. Vidro and LanternasFaroisRetrovisor nest lists
 * of Peca and ListaPeca items. No serialization attributes are applied, so under Json.NET's
 * default settings the JSON member names are the property names exactly as written, including
 * lower-case ones such as valPremio.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Meldarel.JSON
{
    /// <summary>
    /// Unlike most siblings, this class carries two separate premium values and two LMR values
    /// rather than a single ValPremio, so totalling code must read both premium properties.
    /// </summary>
    public class APP
    {
        private Int32 _quantidadePassageiros;
        private double _valLMRPassageiroMorte;
        private double _valLMRPassageiroInvalidez;
        private double _valPremioAppMorte;
        private double _valPremioAppIP;
        private bool _flgContratada;

        /// <summary>
        /// Defaults to 0 when never set, and nothing here rejects negative counts.
        /// </summary>
        public Int32 QuantidadePassageiros { get => _quantidadePassageiros; set => _quantidadePassageiros = value; }
        public double ValLMRPassageiroMorte { get => _valLMRPassageiroMorte; set => _valLMRPassageiroMorte = value; }
        public double ValLMRPassageiroInvalidez { get => _valLMRPassageiroInvalidez; set => _valLMRPassageiroInvalidez = value; }
        public double ValPremioAppMorte { get => _valPremioAppMorte; set => _valPremioAppMorte = value; }
        public double ValPremioAppIP { get => _valPremioAppIP; set => _valPremioAppIP = value; }
        public bool FlgContratada { get => _flgContratada; set => _flgContratada = value; }
    }

    /// <summary>
    /// Holds a single balance value alongside the premium and flag; a new instance starts with both
    /// doubles at 0.0 and FlgContratada false.
    /// </summary>
    public class APPDmh
    {
        private double _valSaldoIsAppDMH;
        private double _valPremio;
        private bool _flgContratada;

        public double ValSaldoIsAppDMH { get => _valSaldoIsAppDMH; set => _valSaldoIsAppDMH = value; }
        public double ValPremio { get => _valPremio; set => _valPremio = value; }
        public bool FlgContratada { get => _flgContratada; set => _flgContratada = value; }
    }

    public class Assist24h
    {
        private string _idcPlano24h;
        private double _valPremio;
        private bool _flgContratada;

        /// <summary>
        /// A string plan identifier, so an unset instance yields null here rather than a numeric
        /// zero as the Int32 plan identifiers in TetoSolar and ParaChoque do.
        /// </summary>
        public string IdcPlano24h { get => _idcPlano24h; set => _idcPlano24h = value; }
        public double ValPremio { get => _valPremio; set => _valPremio = value; }
        public bool FlgContratada { get => _flgContratada; set => _flgContratada = value; }
    }

    public class Blindagem
    {
        private double _valLMRBlindagem;
        private double _valPremio;
        private bool _flgContratada;

        public double ValLMRBlindagem { get => _valLMRBlindagem; set => _valLMRBlindagem = value; }
        public double ValPremio { get => _valPremio; set => _valPremio = value; }
        public bool FlgContratada { get => _flgContratada; set => _flgContratada = value; }
    }

    public class Carroceria
    {
        private double _valLMRCarroc;
        private double _pctFranqCarroc;
        private double _valPremio;
        private bool _flgContratada;

        public double ValLMRCarroc { get => _valLMRCarroc; set => _valLMRCarroc = value; }
        /// <summary>
        /// Stored as a double with no range check, so whatever scale the caller uses is kept as
        /// given.
        /// </summary>
        public double PctFranqCarroc { get => _pctFranqCarroc; set => _pctFranqCarroc = value; }
        public double ValPremio { get => _valPremio; set => _valPremio = value; }
        public bool FlgContratada { get => _flgContratada; set => _flgContratada = value; }
    }

    /// <summary>
    /// Combines a day count with a string type identifier; both default to 0 and null respectively
    /// when never set.
    /// </summary>
    public class CarroReserva
    {
        private double _valPremio;
        private int _qtdDiasCarroReserva;
        private string _idcTipoCarroReserva;
        private bool _flgContratada;

        public double ValPremio { get => _valPremio; set => _valPremio = value; }
        public int QtdDiasCarroReserva { get => _qtdDiasCarroReserva; set => _qtdDiasCarroReserva = value; }
        public string IdcTipoCarroReserva { get => _idcTipoCarroReserva; set => _idcTipoCarroReserva = value; }
        public bool FlgContratada { get => _flgContratada; set => _flgContratada = value; }
    }

    public class DespesaExtra
    {
        private double _valPremio;
        private double _valLMRExtra;
        private bool _flgContratada;

        public double ValPremio { get => _valPremio; set => _valPremio = value; }
        public double ValLMRExtra { get => _valLMRExtra; set => _valLMRExtra = value; }
        public bool FlgContratada { get => _flgContratada; set => _flgContratada = value; }
    }

    public class DiariasIndisp
    {
        private Int32 _qtdDiariaIndisp;
        private double _valPremio;
        private bool _flgContratada;

        public Int32 QtdDiariaIndisp { get => _qtdDiariaIndisp; set => _qtdDiariaIndisp = value; }
        public double ValPremio { get => _valPremio; set => _valPremio = value; }
        public bool FlgContratada { get => _flgContratada; set => _flgContratada = value; }
    }

    public class DMO
    {
        private double _valPremio;
        private double _valLmrDMO;
        private bool _flgContratada;

        public double ValPremio { get => _valPremio; set => _valPremio = value; }
        public double ValLmrDMO { get => _valLmrDMO; set => _valLmrDMO = value; }
        public bool FlgContratada { get => _flgContratada; set => _flgContratada = value; }
    }

    public class Estepe
    {
        private double _valLmrEstepe;
        private double _valPremio;
        private bool _flgContratada;

        public double ValLmrEstepe { get => _valLmrEstepe; set => _valLmrEstepe = value; }
        public double ValPremio { get => _valPremio; set => _valPremio = value; }
        public bool FlgContratada { get => _flgContratada; set => _flgContratada = value; }
    }

    /// <summary>
    /// Property names here mix casing: idcPlanoVidros and valPremio are lower-case while Pecas and
    /// FlgContratada are not, and default serialization keeps that casing in the output.
    /// </summary>
    public class Vidro
    {
        private string _idcPlanoVidros;
        private double _valPremio;
        /// <summary>
        /// Starts null, not empty, until a list is assigned, so callers iterating Pecas on a fresh
        /// instance must check for null first.
        /// </summary>
        private List<Peca> _pecas;
        private bool _flgContratada;

        public string idcPlanoVidros { get => _idcPlanoVidros; set => _idcPlanoVidros = value; }
        public double valPremio { get => _valPremio; set => _valPremio = value; }
        public List<Peca> Pecas { get => _pecas; set => _pecas = value; }
        public bool FlgContratada { get => _flgContratada; set => _flgContratada = value; }
    }

    /// <summary>
    /// A name and deductible pair used only inside Vidro; it has no contracted flag or premium of
    /// its own.
    /// </summary>
    public class Peca
    {
        private string _nomePeca;
        private double _valFranquia;

        public string NomePeca { get => _nomePeca; set => _nomePeca = value; }
        public double ValFranquia { get => _valFranquia; set => _valFranquia = value; }
    }

    public class SaldoFinanc
    {
        private double _valPremio;
        /// <summary>
        /// Typed as string rather than double, so numeric use needs a parse step by the caller.
        /// </summary>
        private string _pctSaldoFinanc;
        private bool _flgContratada;

        public double valPremio { get => _valPremio; set => _valPremio = value; }
        public string pctSaldoFinanc { get => _pctSaldoFinanc; set => _pctSaldoFinanc = value; }
        public bool FlgContratada { get => _flgContratada; set => _flgContratada = value; }
    }

    public class ValorNovo
    {
        /// <summary>
        /// This premium is a string while most sibling classes hold premiums as double, so summing
        /// it with other premiums needs a conversion first.
        /// </summary>
        private string _valPremio;
        /// <summary>
        /// An Int32 month count that defaults to 0 when never set.
        /// </summary>
        private Int32 _qtdMesValorNovo;
        private bool _flgContratada;

        public string valPremio { get => _valPremio; set => _valPremio = value; }
        public Int32 qtdMesValorNovo { get => _qtdMesValorNovo; set => _qtdMesValorNovo = value; }
        public bool FlgContratada { get => _flgContratada; set => _flgContratada = value; }
    }

    public class TetoSolar
    {
        /// <summary>
        /// An Int32 identifier, so an unset value reads as 0 and cannot be told apart from an
        /// explicit 0.
        /// </summary>
        private Int32 _idcPlanoTetoSolar;
        /// <summary>
        /// String premium, like ValorNovo's, while the deductible below is a double.
        /// </summary>
        private string _valPremio;
        private double _valFranquia;
        private bool _flgContratada;

        public Int32 idcPlanoTetoSolar { get => _idcPlanoTetoSolar; set => _idcPlanoTetoSolar = value; }
        public string valPremio { get => _valPremio; set => _valPremio = value; }
        public double valFranquia { get => _valFranquia; set => _valFranquia = value; }
        public bool FlgContratada { get => _flgContratada; set => _flgContratada = value; }
    }

    /// <summary>
    /// Same shape as the other single-plan items: a string plan identifier, a double premium and a
    /// double deductible.
    /// </summary>
    public class FarolAuxiliar
    {
        private string _idcPlanoFarolAuxiliar;
        private double _valPremio;
        private double _valFranquia;
        private bool _flgContratada;

        public string idcPlanoFarolAuxiliar { get => _idcPlanoFarolAuxiliar; set => _idcPlanoFarolAuxiliar = value; }
        public double valPremio { get => _valPremio; set => _valPremio = value; }
        public double valFranquia { get => _valFranquia; set => _valFranquia = value; }
        public bool FlgContratada { get => _flgContratada; set => _flgContratada = value; }
    }

    public class ParaChoque
    {
        private double _valPremio;
        /// <summary>
        /// Int32 plan identifier, unlike the string identifiers used by FarolAuxiliar and Vidro.
        /// </summary>
        private Int32 _idcPlanoParaChoque;
        private double _valFranquia;
        private bool _flgContratada;

        public double valPremio { get => _valPremio; set => _valPremio = value; }
        public Int32 idcPlanoParaChoque { get => _idcPlanoParaChoque; set => _idcPlanoParaChoque = value; }
        public double valFranquia { get => _valFranquia; set => _valFranquia = value; }
        public bool FlgContratada { get => _flgContratada; set => _flgContratada = value; }
    }

    public class LanternasFaroisRetrovisor
    {
        private double _valPremio;
        /// <summary>
        /// Starts null until a list is assigned; its elements are ListaPeca, not Peca, so the two
        /// piece lists are not assignable to each other even though the element shapes match.
        /// </summary>
        private List<ListaPeca> _listaPecas;
        private bool _flgContratada;

        public double valPremio { get => _valPremio; set => _valPremio = value; }
        public List<ListaPeca> ListaPecas { get => _listaPecas; set => _listaPecas = value; }
        public bool FlgContratada { get => _flgContratada; set => _flgContratada = value; }
    }

    /// <summary>
    /// Same two members as Peca but a distinct type, used only by LanternasFaroisRetrovisor.
    /// </summary>
    public class ListaPeca
    {

        private string _nomePeca;
        private double _valFranquia;

        public string NomePeca { get => _nomePeca; set => _nomePeca = value; }
        public double ValFranquia { get => _valFranquia; set => _valFranquia = value; }
    }

    /// <summary>
    /// Premium and limit carry the item name in their property names instead of the generic
    /// ValPremio used elsewhere, so generic code reading ValPremio will not find them here.
    /// </summary>
    public class RCFDanosCorporais
    {
        private double _valPremioDanosCorporais;
        private double _valLMRDanosCorporais;
        private bool _flgContratada;

        public double ValPremioDanosCorporais { get => _valPremioDanosCorporais; set => _valPremioDanosCorporais = value; }
        public double ValLMRDanosCorporais { get => _valLMRDanosCorporais; set => _valLMRDanosCorporais = value; }
        public bool FlgContratada { get => _flgContratada; set => _flgContratada = value; }
    }

    /// <summary>
    /// Mirrors RCFDanosCorporais field for field, with its own specifically named premium and limit
    /// properties and an independent contracted flag.
    /// </summary>
    public class RCFDanosMateriais
    {
        private double _valPremioDanosMateriais;
        private double _valLMRDanosMateriais;
        private bool _flgContratada;

        public double ValPremioDanosMateriais { get => _valPremioDanosMateriais; set => _valPremioDanosMateriais = value; }
        public double ValLMRDanosMateriais { get => _valLMRDanosMateriais; set => _valLMRDanosMateriais = value; }
        public bool FlgContratada { get => _flgContratada; set => _flgContratada = value; }
    }
}
