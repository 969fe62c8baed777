/*
 * Reads an insurer's XML proposal file and turns each accepted auto proposal into client, contact,
 * policy, installment, item, coverage and clause rows through the inherited Insere_ and Inclui_
 * methods. abrirArquivo loads the document, collects the proposal elements into xnList and sets
 * totalPropostas. lerArquivo is then called with indiceProposta pointing at one of them, and
 * fecharArquivo drops the document. lerArquivo filters out endorsements and other branches, fills
 * the client fields, then the policy header, then installments, then vehicles, and each vehicle
 * adds its coverages and clauses before its item row. The policy premium is rebuilt from the
 * summed item premiums, so vehicles must be read before Insere_Apolice_Dataset.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using System.Data.SqlClient;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;
using System.Threading;
using System.Web.Script.Serialization;
using Meldarel.JSON;

namespace ImportacaoProposta
{
    /// <summary>
    /// Importer for the insurer's XML proposal files. Each element named by NoDocumento is one
    /// proposal, and lerArquivo handles the one at index indiceProposta. Only auto proposals that are not
    /// endorsements reach the datasets.
    /// </summary>
    public class ImportacaoPropostaAllianz : ImportacaoProposta
    {
        /// <summary>
        /// Set by abrirArquivo and cleared to null by fecharArquivo.
        /// </summary>
        protected XmlDocument xdDocArquivo;
        /// <summary>
        /// Every element named NoDocumento at any depth, in document order; lerArquivo indexes it
        /// with indiceProposta.
        /// </summary>
        protected XmlNodeList xnList;
        private string _NoDocumento;
        /// <summary>
        /// Element name that marks one proposal. abrirArquivo also requires it as the name of the
        /// root's first child.
        /// </summary>
        protected string NoDocumento { get { return _NoDocumento; } set { _NoDocumento = value; } }

        /// <summary>
        /// The base gets an empty file mask in place of mascaraArquivo; every other argument is
        /// passed through unchanged.
        /// </summary>
        public ImportacaoPropostaAllianz(string connectionString, CSeguradora seguradora, CRamo ramo, string mascaraArquivo, string MascaraArquivoPDF, bool UmaPropostaPorArquivo, bool ExcluirArquivo, bool criticaCancelada, string usuario, bool importarObservacao, bool importarInterno, bool atualizaDadosCliente = true)
            : base(connectionString, seguradora, ramo, "", MascaraArquivoPDF, UmaPropostaPorArquivo, ExcluirArquivo, criticaCancelada, usuario, importarObservacao, importarInterno, atualizaDadosCliente)
        {
            // Default proposal element name, used by abrirArquivo both for the root check and for
            // the proposal search.
            NoDocumento = "Proposta";
        }
        /// <summary>
        /// Returns false instead of throwing when the file cannot be loaded or parsed, when the
        /// root has no child (the ChildNodes[0] access throws and is caught), or when the first
        /// child node is not named NoDocumento. A comment node placed before the first proposal
        /// also fails the check.
        /// </summary>
        protected override bool abrirArquivo(string NomeArquivo)
        {
            try
            {
                xdDocArquivo = new XmlDocument();

                xdDocArquivo.Load(NomeArquivo);
                if (xdDocArquivo.DocumentElement.ChildNodes[0].Name != NoDocumento)
                {
                    return false;
                }
                xnList = xdDocArquivo.GetElementsByTagName(NoDocumento);
                // GetElementsByTagName searches the whole tree, so the count includes every
                // element of that name at any depth, not just the root's direct children.
                totalPropostas = xnList.Count;
            }
            catch
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Index of the proposal being read. It is copied from indiceProposta at the start of
        /// lerArquivo and used for every xnList lookup there.
        /// </summary>
        int linha;
        /// <summary>
        /// Reads the proposal at index indiceProposta into the inherited fields and datasets. Returns false for
        /// skipped proposals and failed inserts, and throws for unreadable data. Per-item fields
        /// are reset first so nothing carries over from the previous proposal.
        /// </summary>
        protected override bool lerArquivo(String nomeArquivo)
        {
            Inicializa_variaveis_item();

            try
            {
                linha = indiceProposta;

                //Verifica se é endosso
                Console.WriteLine(xnList[linha]["dadosApolice"]["nr_proposta"].InnerText);
                // Any nr_endosso other than empty or "0" marks an endorsement, so "00" would count
                // as one. Endorsements increment both counters, so _NaoSaoPropostasAuto includes
                // them.
                if (xnList[linha]["dadosEndosso"]["nr_endosso"].InnerText != "" && xnList[linha]["dadosEndosso"]["nr_endosso"].InnerText != "0")
                {
                    _NaoSaoPropostasAuto++;
                    _SaoEndossos++;
                    return false;
                }

                //Verifica se são produtos Allianz AUTO
                if (xnList[linha]["dadosApolice"]["cd_ramo"].InnerText != "1211" &&
                    xnList[linha]["dadosApolice"]["cd_ramo"].InnerText != "1231" &&
                    xnList[linha]["dadosApolice"]["cd_ramo"].InnerText != "1212" &&
                    xnList[linha]["dadosApolice"]["cd_ramo"].InnerText != "1213")
                {
                    // Only the four branch codes above continue. The same codes drive the
                    // deductible switch in pegaDadosVeiculos, which has no case for 1231, so
                    // tipo_franq is not set there for that branch.
                    _NaoSaoPropostasAuto++;
                    return false;
                }

                //Pega os dados cadastrais do cliente
                try
                {
                    // Each indexed child element must exist. A missing one makes the indexer
                    // return null, the InnerText access throws, and the catch below rethrows it
                    // with a client-data message.
                    cpf_cnpj = xnList[linha]["dadosSegurado"]["nr_cpf_cnpj_segurado"].InnerText;
                    // tp_segurado values other than "F" and "J" leave tipo unchanged.
                    if (xnList[linha]["dadosSegurado"]["tp_segurado"].InnerText == "F")
                    {
                        tipo = Meldarel.Lib.Constantes.CWB.PESSOA_FISICA;
                    }
                    else if (xnList[linha]["dadosSegurado"]["tp_segurado"].InnerText == "J")
                    {
                        tipo = Meldarel.Lib.Constantes.CWB.PESSOA_JURIDICA;
                    }

                    nome = xnList[linha]["dadosSegurado"]["ds_nome"].InnerText;

                    // An empty birth date is skipped. A non-empty one is kept only if
                    // cTelveTro.dataValidaEstaDentroDoRangeDasDatasMSSQL accepts it; otherwise it
                    // is cleared to empty.
                    if (xnList[linha]["dadosSegurado"]["dt_nascimento"].InnerText != "")
                    {
                        dtnascimento = xnList[linha]["dadosSegurado"]["dt_nascimento"].InnerText;

                        if (!cTelveTro.dataValidaEstaDentroDoRangeDasDatasMSSQL(dtnascimento))
                            dtnascimento = "";
                    }

                    // Street and number are joined with ", " even when either is empty, so an
                    // empty number gives "Rua X, ".
                    endereco = xnList[linha]["dadosSegurado"]["ds_logradouro"].InnerText + ", " + xnList[linha]["dadosSegurado"]["nr_numero"].InnerText;

                    // bairro is only overwritten when the file has a value.
                    if (xnList[linha]["dadosSegurado"]["ds_bairro"].InnerText != "")
                        bairro = xnList[linha]["dadosSegurado"]["ds_bairro"].InnerText;

                    cidade = xnList[linha]["dadosSegurado"]["ds_cidade"].InnerText;

                    uf = xnList[linha]["dadosSegurado"]["ds_estado"].InnerText;

                    // Spaces are removed, so "12 345" becomes "12345"; other separators are kept.
                    cep = xnList[linha]["dadosSegurado"]["nr_cep"].InnerText.Replace(" ", "");

                    // "M" and "F" pass through and "I" becomes "N". Any other non-empty code
                    // leaves sexo unchanged.
                    if (xnList[linha]["dadosSegurado"]["cd_sexo"].InnerText != "")
                    {
                        if (xnList[linha]["dadosSegurado"]["cd_sexo"].InnerText == "M")
                            sexo = xnList[linha]["dadosSegurado"]["cd_sexo"].InnerText;
                        else if (xnList[linha]["dadosSegurado"]["cd_sexo"].InnerText == "F")
                            sexo = xnList[linha]["dadosSegurado"]["cd_sexo"].InnerText;
                        else if (xnList[linha]["dadosSegurado"]["cd_sexo"].InnerText == "I")
                            sexo = "N";
                    }

                    // Unlike sexo, estadocivil is always assigned: an empty or unknown code gives
                    // NAOINFORMADO.
                    if (xnList[linha]["dadosSegurado"]["cd_estado_civil"].InnerText != "")
                    {
                        if (xnList[linha]["dadosSegurado"]["cd_estado_civil"].InnerText == "S")
                            estadocivil = Meldarel.Lib.Constantes.CWB.SOLTEIRO;
                        else if (xnList[linha]["dadosSegurado"]["cd_estado_civil"].InnerText == "C")
                            estadocivil = Meldarel.Lib.Constantes.CWB.CASADO;
                        else if (xnList[linha]["dadosSegurado"]["cd_estado_civil"].InnerText == "V")
                            estadocivil = Meldarel.Lib.Constantes.CWB.VIUVO;
                        else if (xnList[linha]["dadosSegurado"]["cd_estado_civil"].InnerText == "D")
                            estadocivil = Meldarel.Lib.Constantes.CWB.DIVORCIADO;
                        else if (xnList[linha]["dadosSegurado"]["cd_estado_civil"].InnerText == "U")
                            estadocivil = Meldarel.Lib.Constantes.CWB.UNIAO_ESTAVEL;
                        else if (xnList[linha]["dadosSegurado"]["cd_estado_civil"].InnerText == "P")
                            estadocivil = Meldarel.Lib.Constantes.CWB.SEPARADO;
                        else
                            estadocivil = Meldarel.Lib.Constantes.CWB.NAOINFORMADO;
                    }
                    else
                        estadocivil = Meldarel.Lib.Constantes.CWB.NAOINFORMADO;
                    rg_num = xnList[linha]["dadosSegurado"]["nr_documento"].InnerText;

                    // orgao_emissor is the only client element checked for null; every other one
                    // must be present.
                    if (xnList[linha]["dadosSegurado"]["orgao_emissor"] != null)
                        rg_orgao_expedidor = xnList[linha]["dadosSegurado"]["orgao_emissor"].InnerText;

                    // Same rule as the birth date: the issue date is cleared when the range check
                    // rejects it.
                    if (xnList[linha]["dadosSegurado"]["dt_expedicao"].InnerText != "")
                    {
                        rg_dt_expedicao = xnList[linha]["dadosSegurado"]["dt_expedicao"].InnerText;
                        if (!cTelveTro.dataValidaEstaDentroDoRangeDasDatasMSSQL(rg_dt_expedicao))
                            rg_dt_expedicao = "";
                    }

                    // Phone and e-mail each become a contact row only when non-empty, with the
                    // third argument left empty.
                    if (xnList[linha]["dadosSegurado"]["nr_fone_res"].InnerText != "")
                    {
                        Insere_Contato_Cliente_DataTable("Tel. Res.", xnList[linha]["dadosSegurado"]["nr_fone_res"].InnerText, "");
                    }

                    if (xnList[linha]["dadosSegurado"]["ds_email"].InnerText != "")
                    {
                        Insere_Contato_Cliente_DataTable("E-mail", xnList[linha]["dadosSegurado"]["ds_email"].InnerText, "");

                    }
                }
                catch (Exception ex)
                {

                    // Only the message survives in the new exception. The outer catch in
                    // lerArquivo rethrows it once more, again with only its message.
                    throw new Exception("Não foi possível ler os dados do Segurado. Erro: " + ex.Message);
                }


                // Proposal number, issue date, commission and policy number are read here, before
                // the client insert. They are read again from the same elements inside the header
                // block below.
                apoe_num_seg = xnList[linha]["dadosApolice"]["nr_proposta"].InnerText;
                apoe_dt_envio = xnList[linha]["dadosApolice"]["dt_emissao"].InnerText;
                if (xnList[linha]["dadosApolice"]["vl_porcentagem_comissao"].InnerText != "")
                    comcorperc_perc_comissao = Convert.ToDouble(xnList[linha]["dadosApolice"]["vl_porcentagem_comissao"].InnerText);
                // GetNamedItem returns null when the numero attribute is absent, and .Value then
                // throws. When the attribute is present, Substring(12) keeps what follows the
                // first 12 characters. A value of exactly 12 characters gives an empty number, and
                // a shorter one throws.
                if (xnList[linha].Attributes.GetNamedItem("numero").Value != "")
                {
                    apoe_num_apolice = xnList[linha].Attributes.GetNamedItem("numero").Value;
                    apoe_num_apolice = apoe_num_apolice.Substring(12);
                }

                // The policy header is only read when the client row insert succeeds; otherwise
                // the proposal returns false.
                if (Insere_Cliente_DataTable())
                {
                    try
                    {
                        apoe_vigencia_desde = xnList[linha]["dadosApolice"]["dt_inicio_vigencia"].InnerText;
                        apoe_vigencia_ate = xnList[linha]["dadosApolice"]["dt_fim_vigencia"].InnerText;

                        // Leading zeros are trimmed before conversion, so "012" gives 12. An
                        // all-zero "000" trims to an empty string, Convert.ToInt32 throws, and the
                        // catch reports it as a header error.
                        tparc = Convert.ToInt32(xnList[linha]["dadosApolice"]["nr_qtd_parcelas"].InnerText.TrimStart('0'));
                        // Only the ImportacaoPropostaPorApoliceAllianzGALRAREN subtype sets the
                        // net premium here. For every type it is overwritten near the end of
                        // lerArquivo by the summed item premiums.
                        if (this is ImportacaoPropostaPorApoliceAllianzGALRAREN)
                        {
                            apoe_premio_liquido_orig = Convert.ToDouble(xnList[linha]["dadosApolice"]["vl_premio_liquido"].InnerText);
                        }
                        // Keeps the net premium exactly as the file states it, unaffected by the
                        // later recalculation.
                        xml_apoe_premio_liquido_orig = Convert.ToDouble(xnList[linha]["dadosApolice"]["vl_premio_liquido"].InnerText);
                        // This file total is what the installment methods divide among the
                        // installments. It is recomputed after the vehicles are read.
                        apoe_premio_total_orig = Convert.ToDouble(xnList[linha]["dadosApolice"]["vl_premio_total"].InnerText);
                        valor_iof = Convert.ToDouble(xnList[linha]["dadosApolice"]["vl_IOF"].InnerText);
                        // The policy cost is only read when present; otherwise
                        // apoe_custo_apolice_orig keeps its earlier value.
                        if (xnList[linha]["dadosApolice"]["vl_custo_apolice"].InnerText != "")  // Custo de Apólice - Informado
                            apoe_custo_apolice_orig = Convert.ToDouble(xnList[linha]["dadosApolice"]["vl_custo_apolice"].InnerText);

                        // Counts every Item element under ListaItens at any depth and stores the
                        // count as text.
                        XmlNodeList xl = xnList[linha]["ListaItens"].GetElementsByTagName("Item");
                        tot_itens = xl.Count.ToString();

                        apoe_num_seg = xnList[linha]["dadosApolice"]["nr_proposta"].InnerText;
                        apoe_dt_envio = xnList[linha]["dadosApolice"]["dt_emissao"].InnerText;
                        if (xnList[linha]["dadosApolice"]["vl_porcentagem_comissao"].InnerText != "")
                            comcorperc_perc_comissao = Convert.ToDouble(xnList[linha]["dadosApolice"]["vl_porcentagem_comissao"].InnerText);
                        if (xnList[linha].Attributes.GetNamedItem("numero").Value != "")
                        {
                            apoe_num_apolice = xnList[linha].Attributes.GetNamedItem("numero").Value;
                            apoe_num_apolice = apoe_num_apolice.Substring(12);
                        }
                        // The fractioning surcharge also enters the rebuilt total and the IOF
                        // percentage below.
                        if (xnList[linha]["dadosApolice"]["vl_adicional_fraciona"].InnerText != "")
                            apoe_adicfrac_valor_orig = Convert.ToDouble(xnList[linha]["dadosApolice"]["vl_adicional_fraciona"].InnerText);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Não foi possível ler os dados da Capa da Apólice. Erro: " + ex.Message);
                    }

                    // Installments are tried first with one row per due date. When that returns
                    // false, after emptying dtParcelas, pegaDadosParcelas stores only the first
                    // two due dates and values in fields.
                    if (!pegaDadosParcelasTodas(xnList[linha]))
                        if (!pegaDadosParcelas(xnList[linha]))
                            return false;

                    // ler veiculos e seus itens e coberturas
                    if (!pegaDadosVeiculos(xnList[linha])) { return false; }

                    // The net premium becomes the item premiums summed by pegaDadosVeiculos. The
                    // total is rebuilt from it plus cost, surcharge and IOF. For example, items of
                    // 900 and 100, cost 50, surcharge 0 and IOF 80 give net 1000 and total 1130.
                    apoe_premio_liquido_orig = tot_premio_liq_itens;
                    apoe_premio_total_orig = apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig + valor_iof;
                    // The percentage is derived only when none is set yet and the base is
                    // positive, which also prevents division by zero. With total 1130 and base
                    // 1050: (1130/1050 − 1) × 100 = 7.619…, rounded to 7.62.
                    if (perc_iof == 0 && (apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig) > 0)
                    {
                        perc_iof = (apoe_premio_total_orig / (apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig) - 1) * 100;
                        perc_iof = Math.Round(perc_iof, 2);
                    }
                    // The policy row is inserted last, after installments, items and coverages
                    // have been collected.
                    if (!Insere_Apolice_Dataset())
                        return false;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                // Rethrows with the message only, so the texts added by the nested methods survive
                // but the exception type and stack trace do not.
                throw new Exception(e.Message);
            }

            return true;
        }
        /// <summary>
        /// Drops the document and returns a log text built from MascaraArquivos. xnList is not
        /// cleared here.
        /// </summary>
        protected override string fecharArquivo()
        {
            xdDocArquivo = null;
            return "Importação de Proposta Allianz - Fechar Arq: " + MascaraArquivos;
        }
        /// <summary>
        /// Runs once per Item element under ListaItens. Each pass resets the item fields, resolves
        /// make and model, fills the vehicle fields, and then adds coverages, clauses, item,
        /// template and complement rows in that order. The first insert that fails returns false
        /// and stops the remaining items.
        /// </summary>
        protected virtual bool pegaDadosVeiculos(XmlNode xnClienteProposta)
        {
            try
            {

                XmlNodeList arNodeList = xnClienteProposta["ListaItens"].GetElementsByTagName("Item");
                foreach (XmlNode xnClienteVeiculo in arNodeList)
                {
                    // Resets the fields for each vehicle so nothing carries over from the previous
                    // item of the same proposal.
                    Inicializa_variaveis_item();
                    campo7 = xnClienteVeiculo["dados_risco_item"]["nr_ano_mod"].InnerText;
                    // Leading zeros are trimmed from the FIPE code before the lookup.
                    campo16 = xnClienteVeiculo["dados_risco_item"]["cd_fipe"].InnerText.TrimStart('0');
                    try
                    {
                        // The remote lookup only runs when both the code and the model year are
                        // non-empty; otherwise marca and modelo keep their reset values.
                        if (!campo16.Trim().Equals("") && !campo7.Trim().Equals(""))
                        {
                            try
                            {
                                // Up to five lookups run, stopping as soon as marca is non-empty,
                                // with a 5-second wait before each retry. A code that never
                                // resolves therefore costs four waits, 20 seconds, per item. The
                                // loop relies on marca being empty on entry.
                                for (int i1 = 1; marca.Equals("") && i1 <= 5; i1++)
                                {
                                    if (i1 > 1)
                                        System.Threading.Thread.Sleep(5000);
                                    CJSON_TabelaFipe_Response cjson_TabelaFipe_Response = Meldarel.Lib.CTabelaFipe.consultarMARCA_MODELO_TabelaFIPE_API_APPSOFT(campo16, campo7);
                                    marca = cjson_TabelaFipe_Response.marca;
                                    modelo = cjson_TabelaFipe_Response.modelo;
                                }
                            }
                            catch
                            {
                                // When a lookup throws, the code is only normalized in place
                                // (passed by ref) and no make or model is set. This catch stops
                                // the exception from reaching the outer one.
                                Meldarel.Lib.CTabelaFipe.validarFormatarCodigoFIPE(ref campo16);
                            }
                        }
                    }
                    catch
                    {
                        // This runs when the inner catch itself throws. The database lookup by
                        // cd_marca_modelo is then tried, and its failure is ignored, leaving the
                        // vehicle without make and model.
                        try
                        {
                            buscaDadosVeiculo(xnClienteVeiculo["dados_risco_item"]["cd_marca_modelo"].InnerText);
                        }
                        catch
                        {
                            //MARCA NÃO ENCONTRADA
                        }
                    }

                    campo6 = xnClienteVeiculo["dados_risco_item"]["nr_ano_fab"].InnerText;
                    campo10 = xnClienteVeiculo["dados_risco_item"]["cd_chassi"].InnerText;


                    // The deductible type comes from the first Cobertura under
                    // listacoberturas_apolice only, by branch. For 1211, odd codes 1–7 give NORMAL
                    // and even codes 2–8 give REDUZIDA. For 1212 any non-empty code is NORMAL. For
                    // 1213, 2 and 4 give REDUZIDA and 1, 3, 5 and 6 give NORMAL. Other codes leave
                    // tipo_franq unset. A vehicle with no Cobertura throws here and is reported as
                    // a vehicle error.
                    switch (xnClienteProposta["dadosApolice"]["cd_ramo"].InnerText)
                    {
                        case "1211":       //AUTO - Compreensiva
                            if (xnClienteVeiculo["listacoberturas_apolice"]["Cobertura"]["cd_franquia"].InnerText != ""
                                && xnClienteVeiculo["listacoberturas_apolice"]["Cobertura"]["cd_franquia"].InnerText != "0")
                            {
                                if (xnClienteVeiculo["listacoberturas_apolice"]["Cobertura"]["cd_franquia"].InnerText == "1")
                                    tipo_franq = "NORMAL";
                                else if (xnClienteVeiculo["listacoberturas_apolice"]["Cobertura"]["cd_franquia"].InnerText == "2")
                                    tipo_franq = "REDUZIDA";
                                else if (xnClienteVeiculo["listacoberturas_apolice"]["Cobertura"]["cd_franquia"].InnerText == "3")
                                    tipo_franq = "NORMAL";
                                else if (xnClienteVeiculo["listacoberturas_apolice"]["Cobertura"]["cd_franquia"].InnerText == "4")
                                    tipo_franq = "REDUZIDA";
                                else if (xnClienteVeiculo["listacoberturas_apolice"]["Cobertura"]["cd_franquia"].InnerText == "5")
                                    tipo_franq = "NORMAL";
                                else if (xnClienteVeiculo["listacoberturas_apolice"]["Cobertura"]["cd_franquia"].InnerText == "6")
                                    tipo_franq = "REDUZIDA";
                                else if (xnClienteVeiculo["listacoberturas_apolice"]["Cobertura"]["cd_franquia"].InnerText == "7")
                                    tipo_franq = "NORMAL";
                                else if (xnClienteVeiculo["listacoberturas_apolice"]["Cobertura"]["cd_franquia"].InnerText == "8")
                                    tipo_franq = "REDUZIDA";
                            }


                            break;
                        case "1212":       //AUTO RCF
                            if (xnClienteVeiculo["listacoberturas_apolice"]["Cobertura"]["cd_franquia"].InnerText != "")
                            {
                                tipo_franq = "NORMAL";
                            }
                            break;
                        case "1213"://AUTO - COLISÃO E INCÊNDIO e Vidros
                            if (xnClienteVeiculo["listacoberturas_apolice"]["Cobertura"]["cd_franquia"].InnerText != "")
                            {
                                if (xnClienteVeiculo["listacoberturas_apolice"]["Cobertura"]["cd_franquia"].InnerText == "1")
                                    tipo_franq = "NORMAL";
                                else if (xnClienteVeiculo["listacoberturas_apolice"]["Cobertura"]["cd_franquia"].InnerText == "2")
                                    tipo_franq = "REDUZIDA";
                                else if (xnClienteVeiculo["listacoberturas_apolice"]["Cobertura"]["cd_franquia"].InnerText == "3")
                                    tipo_franq = "NORMAL";
                                else if (xnClienteVeiculo["listacoberturas_apolice"]["Cobertura"]["cd_franquia"].InnerText == "4")
                                    tipo_franq = "REDUZIDA";
                                else if (xnClienteVeiculo["listacoberturas_apolice"]["Cobertura"]["cd_franquia"].InnerText == "5")
                                    tipo_franq = "NORMAL";
                                else if (xnClienteVeiculo["listacoberturas_apolice"]["Cobertura"]["cd_franquia"].InnerText == "6")
                                    tipo_franq = "NORMAL";


                            }
                            break;
                    }
                    // An empty percentage defaults to 100.0; a non-empty one is parsed with the
                    // current culture.
                    if (xnClienteVeiculo["dados_risco_item"]["vl_fipe_percentual"].InnerText == "")
                        campo14 = 100.0;
                    else
                        campo14 = Convert.ToDouble(xnClienteVeiculo["dados_risco_item"]["vl_fipe_percentual"].InnerText);

                    // "1" maps to "Não" and anything else, including empty, maps to "Sim".
                    if (xnClienteVeiculo["dados_risco_item"]["cd_veic_zerokm"].InnerText == "1")
                        campo13 = "Não";
                    else
                        campo13 = "Sim";


                    // Only codes 1 to 4 are mapped; any other code leaves combustivel unchanged.
                    if (xnClienteVeiculo["dados_risco_item"]["cd_combustivel"].InnerText == "4")
                        combustivel = "Gasolina";
                    else if (xnClienteVeiculo["dados_risco_item"]["cd_combustivel"].InnerText == "1")
                        combustivel = "Alcool";
                    else if (xnClienteVeiculo["dados_risco_item"]["cd_combustivel"].InnerText == "3")
                        combustivel = "Diesel";
                    else if (xnClienteVeiculo["dados_risco_item"]["cd_combustivel"].InnerText == "2")
                        combustivel = "Flex";


                    if (xnClienteVeiculo["dados_risco_item"]["nr_placa"].InnerText != "")
                        campo5 = xnClienteVeiculo["dados_risco_item"]["nr_placa"].InnerText;

                    // The renewal flag is "S" when a previous policy number is present. The
                    // previous insurer code is kept unless it is empty or "0000". apoe_renovacao
                    // is set per item, so with several vehicles the last item's value remains.
                    if (xnClienteVeiculo["dados_risco_item"]["nr_apolice_ant"].InnerText != "")
                    {

                        apoe_renovacao = "S";
                        Apolice_Anterior = xnClienteVeiculo["dados_risco_item"]["nr_apolice_ant"].InnerText;

                        if (xnClienteVeiculo["dados_risco_item"]["cd_seguradora_ant"].InnerText != "" && xnClienteVeiculo["dados_risco_item"]["cd_seguradora_ant"].InnerText != "0000")
                        {
                            apoeitcom_seguradora_ant = xnClienteVeiculo["dados_risco_item"]["cd_seguradora_ant"].InnerText;
                        }
                        if (xnClienteVeiculo["dados_risco_item"]["nr_apolice_ant"].InnerText != "")
                        {
                            apoeitcom_num_apolice_ant = xnClienteVeiculo["dados_risco_item"]["nr_apolice_ant"].InnerText;
                        }
                    }
                    else
                        apoe_renovacao = "N";

                    // The identification code is only set when present.
                    if (xnClienteVeiculo["dados_risco_item"]["nr_ci"].InnerText != "")
                    {
                        apoeit_cod_identificacao = xnClienteVeiculo["dados_risco_item"]["nr_ci"].InnerText;

                    }

                    // The item's insured amount and deductible are the sums of its coverages (pegaDadosCoberturas).
                    // Coverages and clauses have to be added before Insere_Item_Dataset so they
                    // belong to this item.
                    if (!pegaDadosCoberturas(xnClienteVeiculo))
                        return false;

                    if (!pegaDadosClausulas(xnClienteVeiculo))
                        return false;

                    if (!Insere_Item_Dataset())
                        return false;

                    // Template and complement rows are added after the item row, for every
                    // vehicle.
                    if (!Insere_Template_Dataset())
                        return false;
                    if (!Insere_Complemento_Dataset())
                        return false;



                    // Adds this item's apoe_idx_premio, as left after its coverages were
                    // processed, to the running sum that lerArquivo later uses as the policy's net
                    // premium.
                    tot_premio_liq_itens += apoe_idx_premio;
                }//Item
            }
            catch (Exception ex)
            {
                // Any error from the nested reads is rethrown with a vehicle-data prefix and the
                // inner message appended.
                throw new Exception("Não foi possível ler os dados do veículo no arquivo. Erro: " + ex.Message);
            }

            return true;
        }
        /// <summary>
        /// Builds one installment row per declared installment. Each row holds an equal share of
        /// apoe_premio_total_orig and its own dt_vencimento_N date; for example, total 1200 and
        /// tparc 4 give four rows of 300. An unparsable date or a zero share returns false so the
        /// caller can fall back. A missing dt_vencimento_N element throws instead.
        /// </summary>
        private bool pegaDadosParcelasTodas(XmlNode xnClienteProposta)
        {
            try
            {
                Boolean statusparcelas = true;
                int contaParc = 0;
                DateTime auxdata = new DateTime();
                // The payment method is only set when cd_tp_cobranca is non-empty.
                // getFormaPagamento throws for unknown codes, which turns into an exception here
                // rather than false.
                if (xnClienteProposta["dadosApolice"]["cd_tp_cobranca"].InnerText != "")
                    apoe_forma_pagto = this.getFormaPagamento(xnClienteProposta["dadosApolice"]["cd_tp_cobranca"].InnerText);
                // The share is a plain double division without rounding, so 100 over 3
                // installments gives 33.333… each.
                apoepar_valor = apoe_premio_total_orig / tparc;
                for (int i = 1; i <= tparc; i++)
                {
                    apoepar_num_parcela = i;
                    apoepar_dt_venc = xnClienteProposta["dadosApolice"]["dt_vencimento_" + i.ToString()].InnerText; //protecao contra datas inválidas
                    // A date that does not match dd/MM/yyyy exactly, the minimum date, or a zero
                    // share rejects the installment. The first rejection ends the loop, so later
                    // due dates are not checked.
                    if (!DateTime.TryParseExact(apoepar_dt_venc, "dd/MM/yyyy", CultureInfo.InvariantCulture,
                                                      DateTimeStyles.None, out auxdata) ||
                        auxdata.ToShortDateString() == "01/01/0001" || apoepar_num_parcela == 0 ||
                        apoepar_valor == 0)
                    {
                        statusparcelas = false;
                        break;
                    }
                    else
                    {
                        Inclui_Parcelas_Dataset(apoepar_num_parcela, apoepar_dt_venc, apoepar_valor);
                        contaParc++;
                    }
                }

                //não teve erros porém a quantidade de parcelas encontradas é MENOR que o declarado para a apólice
                if (tparc > contaParc)
                    statusparcelas = false;

                if (!statusparcelas)
                {
                    // Rows already added are removed so the fallback does not run on top of a
                    // partial installment list.
                    Esvazia_Datatable(dsDataset.Tables["dtParcelas"]);
                    return false;
                }
                else
                    return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível ler os dados. Erro no método pegaDadosParcelasTodas(). " + ex.Message);
            }
        }
         

        /// <summary>
        /// This fallback adds no rows: it only stores the first two installments in fields, each
        /// with the same equal share, and breaks at the third. Total 900 with tparc 3 sets both
        /// values to 300 and ignores the third. With tparc 1, dt_vencimento_2 is never read.
        /// </summary>
        private bool pegaDadosParcelas(XmlNode xnClienteProposta)
        {
            try
            {
                double parcelas = apoe_premio_total_orig / tparc;
                for (int i = 0; i < tparc; i++)
                {
                    if (i == 0)
                    {
                        if (xnClienteProposta["dadosApolice"]["cd_tp_cobranca"].InnerText != "")
                            apoe_forma_pagto = this.getFormaPagamento(xnClienteProposta["dadosApolice"]["cd_tp_cobranca"].InnerText);
                        apoepar_dt_venc = xnClienteProposta["dadosApolice"]["dt_vencimento_1"].InnerText;
                        apoepar_valor_pri = parcelas;
                    }
                    else if (i == 1)
                    {
                        apoepar_dt_segunda = xnClienteProposta["dadosApolice"]["dt_vencimento_2"].InnerText;
                        apoepar_valor_segunda = parcelas;
                    }
                    else
                    {
                        break;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {

                throw new Exception("Não foi possível ler os dados das parcelas. Erro: " + ex.Message);
            }
        }

        /// <summary>
        /// Adds one coverage row per Cobertura element and adds its premium, deductible and insured
        /// amount to the item totals. Ids come from deParaCobertura using the numero attribute, and
        /// -1 marks an unmapped code. A vehicle with no Cobertura throws.
        /// </summary>
        protected virtual bool pegaDadosCoberturas(XmlNode xnClienteVeiculo)

        {
            try
            {
                bool achou_cobertura = false;
                string _cod_cobert = "";
                string _cobert_desc = "";
                int cober_id;
                double valor_franquia = 0;
                // Stays 0 and is passed to every coverage row.
                double cob_outro_custo = 0;

                XmlNodeList xlDados = xnClienteVeiculo["listacoberturas_apolice"].GetElementsByTagName("Cobertura");
                foreach (XmlNode xDados in xlDados)
                {

                    achou_cobertura = true;
                    _cod_cobert = xDados.Attributes.GetNamedItem("numero").Value.Trim();
                    _cobert_desc = xDados["ds_descricao_cobertura"].InnerText;
                    cober_id = deParaCobertura(_cod_cobert);
                    // For unmapped codes, a description containing "Carta Verde" after position 0
                    // is cut to start there, so "Ext. Carta Verde X" becomes "Carta Verde X". A
                    // description that starts with it, or lacks it, is left as is.
                    if (cober_id == -1)
                    {
                        int j = _cobert_desc.IndexOf("Carta Verde", 0);
                        if (j > 0)
                        {
                            _cobert_desc = _cobert_desc.Substring(j, _cobert_desc.Length - j);
                        }
                    }

                    // Codes starting with "CA" set tipo_cobert, and any CA code other than
                    // CA000–CA004 counts as COLISÃO E INCENDIO. Other codes leave tipo_cobert
                    // unchanged, so with several CA coverages the last one wins.
                    if (_cod_cobert.Length >= 2 && _cod_cobert.Substring(0, 2) == "CA")
                    {
                        switch (_cod_cobert)
                        {
                            case "CA000":
                                tipo_cobert = "Sem Casco";
                                break;
                            case "CA001":
                            case "CA002":
                                tipo_cobert = "COMPREENSIVA";
                                break;
                            case "CA003":
                            case "CA004":
                                tipo_cobert = "INCENDIO E ROUBO";
                                break;
                            default:
                                tipo_cobert = "COLISÃO E INCENDIO";
                                break;
                        }
                    }


                    // Any description containing "Danos Morais" is shortened to exactly that text.
                    if (_cobert_desc.Contains("Danos Morais"))
                        _cobert_desc = "Danos Morais";
                    // Reset for each coverage so an empty deductible gives 0 rather than the
                    // previous coverage's value.
                    valor_franquia = 0;
                    if (xDados["vl_franquia"].InnerText != "")
                        valor_franquia = Convert.ToDouble(xDados["vl_franquia"].InnerText);

                    if (!Inclui_Coberturas_Dataset(cober_id, _cobert_desc, "C", "31", Convert.ToDouble(xDados["vl_importancia_segurada"].InnerText),
                        Convert.ToDouble(xDados["vl_premio"].InnerText), valor_franquia, "", cob_outro_custo, 0, false, "" ))
                        return false;

                    // The same premium, deductible and insured amount go into the item totals; a
                    // false from the helper stops the item.
                    if (!Incrementa_Totais_Item(Convert.ToDouble(xDados["vl_premio"].InnerText), valor_franquia, Convert.ToDouble(xDados["vl_importancia_segurada"].InnerText)))
                        return false;
                }//Cobertura
                if (!achou_cobertura)
                    throw new Exception("Não foi encontrada nenhuma cobertura no documento");
            }//try
            catch (Exception ex)
            {
                throw new Exception("Não foi possível ler os dados das coberturas. Erro: " + ex.Message);
            }
            return true;
        }
        /// <summary>
        /// Joins the text of every direct ds_clausula child of listaclausulas_apolice, one per
        /// line, into a single generic clause row. The row is added even when no clause exists,
        /// holding whatever obs_cobertura_generica already had. The field is then emptied so the
        /// next vehicle starts fresh.
        /// </summary>
        private bool pegaDadosClausulas(XmlNode xnClienteVeiculo)
        {
            try
            {
                XmlNodeList xlNodeList = xnClienteVeiculo["listaclausulas_apolice"].SelectNodes("ds_clausula");
                foreach (XmlNode xDados in xlNodeList)
                {
                    obs_cobertura_generica = obs_cobertura_generica + xDados.InnerText + "\n";
                }
                if (!Inclui_Coberturas_Dataset(-1, Meldarel.Lib.Constantes.CWB.DESCRICAO_WB_COBERTURA_CLAUSULA_GENERICA,
                            Meldarel.Lib.Constantes.CWB.TIPO_CLAUSULA, "31", 0.0d, 0.0d, 0.0d, obs_cobertura_generica, 0.00, 0, false, ""))
                    return false;
                obs_cobertura_generica = "";
            }

            catch (Exception ex)
            {
                throw new Exception("Não foi possível ler os dados das cláusulas. Erro: " + ex.Message);
            }
            return true;
        }
        /// <summary>
        /// Only the three codes "B", "D" and "T" are accepted. Both callers check for an empty code
        /// before calling, so the empty branch only serves other callers. Unknown codes throw with
        /// the code in the message.
        /// </summary>
        private string getFormaPagamento(string _num_forma_pagamento_allianz)
        {
            if (_num_forma_pagamento_allianz == "B")             //boleto
                return Meldarel.Lib.Constantes.CWB.PGTO_COBRANCA;
            else if (_num_forma_pagamento_allianz == "D")        //débito em conta
                return Meldarel.Lib.Constantes.CWB.PGTO_DEBITOAUTO;
            else if (_num_forma_pagamento_allianz == "T")        //cartão de crédito
                return Meldarel.Lib.Constantes.CWB.PGTO_CARTAO;
            else if (_num_forma_pagamento_allianz == "")         //campo vazio
                throw new Exception("Forma de pagamento não informada.");
            else
                throw new Exception("Forma de pagamento: " + _num_forma_pagamento_allianz + " não encontrada!");
        }
        /// <summary>
        /// Overrides the base step with no work and reports success.
        /// </summary>
        protected override bool AtualizaApolice_BD()
        {
            return true;
        }
        /// <summary>
        /// Maps only the numeric codes 1, 2, 3, 7 and 8. Everything else, including every "CA"
        /// code, gives -1, which pegaDadosCoberturas passes on as the id and uses to trim Carta
        /// Verde descriptions. The method is virtual, so subtypes can replace the table.
        /// </summary>
        protected virtual int deParaCobertura(string cobertura_allianz)
        {
            switch (cobertura_allianz)
            {
                case "7": return 336;//Dano Material Básico => DANOS MATERIAIS - BÁSICO
                case "8": return 337;//Dano Material Amador => DANOS MATERIAIS - AMADOR
                case "2": return 334;//Danos Corporais Básico => DANOS CORPORAIS
                case "3": return 335;//Danos Estéticos => DANOS ESTÉTICOS
                case "1": return 331;//Danos Morais => DANOS MORAIS
                default: return -1;
            }
        }
        /// <summary>
        /// Looks up make and model by vehicle code, with leading zeros trimmed, joining the model
        /// and make tables on description. It sets marca and modelo from the first row and throws
        /// "não cadastrado" when no row matches. Its caller swallows any exception.
        /// </summary>
        private bool buscaDadosVeiculo(string argCodigoVeiculoAllianz)
        {
            SqlConnection objConn = new SqlConnection(_ConenctionString);
            argCodigoVeiculoAllianz = argCodigoVeiculoAllianz.TrimStart('0');
            try
            {
                using (SqlCommand objCmd = new SqlCommand("select avmod.avmod_codigo_allianz as codigo, avmod.avmod_descricao as modelo, avm.avm_descricao as marca from allianz_veiculo_modelo avmod, allianz_veiculo_marca avm where avmod_codigo_allianz = @avmod_codigo_allianz and avmod.avm_descricao = avm.avm_descricao", objConn))
                {
                    objCmd.Parameters.AddWithValue("@avmod_codigo_allianz", argCodigoVeiculoAllianz);
                    objConn.Open();
                    SqlDataReader objDReader = objCmd.ExecuteReader();
                    if (objDReader.HasRows)
                    {
                        objDReader.Read();
                        // The returned code is compared as text with the trimmed argument, so a
                        // stored code that still has leading zeros would fail this check and
                        // throw.
                        if (objDReader["codigo"].ToString() == argCodigoVeiculoAllianz)
                        {
                            marca = objDReader["marca"].ToString();
                            modelo = objDReader["modelo"].ToString();
                        }
                        else
                        {
                            throw new Exception("Veículo " + argCodigoVeiculoAllianz + " não cadastrado!");
                        }
                    }
                    else
                    {
                        throw new Exception("Veículo " + argCodigoVeiculoAllianz + " não cadastrado!");
                    }
                    objDReader.Close();
                    objDReader.Dispose();
                }
            }
            catch (Exception e)
            {
                // Rethrows with the message only; the caller in pegaDadosVeiculos ignores it.
                throw new Exception(e.Message);
            }
            finally
            {
                // The connection is closed and disposed whether the lookup succeeds or throws.
                objConn.Close();
                objConn.Dispose();
            }
            return true;
        }
    }
}
