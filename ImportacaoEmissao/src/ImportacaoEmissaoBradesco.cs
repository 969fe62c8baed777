/*
 * Imports Bradesco emission records from either an XML file or a semicolon-separated text file,
 * and turns each record into a row through Insere_Apolices_DataTable. abrirArquivo picks the
 * format from the file name's last four characters and stores it in _flagEhArquivoXML, so it must
 * run before lerArquivo and fecharArquivo, which both follow that flag. For text files, opening
 * consumes the first line as a header and reading maps each line after it. For XML files, each
 * child of Root/seguro_emitido is mapped. Both mappers use the same index constants, reorder dates
 * and format CPF/CNPJ.
 */
using System;
using System.IO;
using System.Xml;
using StreamReader = System.IO.StreamReader;

namespace ImportacaoEmissao
{
    public class ImportacaoEmissaoBradesco : ImportacaoEmissao
    {
        #region VARIAVEIS
        //Indices no Layout (TXT) do cADASTRO com Premio Net; ano inteiro
        private const int CRAMO_APOLC = 4;
        /// <summary>
        /// Zero-based positions shared by both formats: a column of a line split on ';' and a child
        /// of each XML record. XML children must therefore follow the order of the text columns.
        /// </summary>
        private const int DEMIS_APOLC = 5;
        private const int CAPOLC = 8;
        private const int CITEM_APOLC = 9;
        private const int DINIC_VGCIA = 10;
        private const int DFIM_VGCIA = 11;
        private const int ISEGRD = 12;
        private const int CNRO_PPSTA_APOLC = 13;
        private const int VTOT_PRMIO_SEGUR = 14;
        private const int CCPF_CNPJ = 15;
        private const int QPREST_PRMIO_PG = 16;
        private const int CCHASI_VEIC = 17;
        private const int PFATOR_AJUST_MERCD = 18;

        private const int CIDTFD_APOLC = 32;

        /// <summary>
        /// Opened by abrirArquivoTXT, which leaves it just past the header line; lerArquivoTXT
        /// reads it to the end and fecharArquivo closes it.
        /// </summary>
        protected StreamReader srAquivoEmissaoTXT;
        private string linhaDoArquivoCSV;
        private string[] linhaSeparadaEmColunas;
        
        /// <summary>
        /// Set for each file by abrirArquivo; lerArquivo and fecharArquivo read it to choose the
        /// XML or text path.
        /// </summary>
        protected bool _flagEhArquivoXML;
		    #endregion

        public ImportacaoEmissaoBradesco(string connectionString, Meldarel.Lib.CSeguradora seguradora, bool _ProcuraArquivoPorExtensao, string mascaraArquivos, string ExtensaoArquivo1, string ExtensaoArquivo2, string ExtensaoArquivo3, bool ProcuraArquivoDigitalPorExtensao, string mascaraArquivosApolicesDigitais, bool UmaPropostaPorArquivo, bool calcularPremioTotal, bool semInfoParcelas, Premio validaPremioTotalOuPremioLiq, string usuario, string ExtensaoArquivoDigital1, string ExtensaoArquivoDigital2, string mascaraArquivos2 = "")
                : base(connectionString, seguradora, _ProcuraArquivoPorExtensao, mascaraArquivos, ExtensaoArquivo1, ExtensaoArquivo2, ExtensaoArquivo3, ProcuraArquivoDigitalPorExtensao, mascaraArquivosApolicesDigitais, UmaPropostaPorArquivo, calcularPremioTotal, semInfoParcelas, validaPremioTotalOuPremioLiq, usuario, ExtensaoArquivoDigital1, ExtensaoArquivoDigital2, mascaraArquivos2)
        {
            // With extension search off, an empty mask is refused here, before any file is
            // touched.
            if (!_ProcuraArquivoPorExtensao && mascaraArquivos.Equals(""))
            {
                throw new Exception("Máscara de arquivos de emissão a serem importados não informada.");
            }
            NoDocumentoXml = "Root";
        }

        #region FUNCOES IMPORTACAO

        #region CONVERSAO

        public override bool converterArquivos()
        {
            return true;
        }

        protected override bool Converter_Apolices_Digitais()
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Accepts a digital-policy file name exactly when the shared EDIWEB naming check does; no
        /// Bradesco-specific pattern is applied.
        /// </summary>
        protected override bool Valida_Nomenclatura_ArquivoApoliceDigital(string NomeArq)
        {
            if (!Ignora_Nomenclatura_ArquivosDigitaisEDIWEB(NomeArq))
            {
                return false;
            }
            return true;
        }

        protected override bool abrirArquivo(string NomeArquivo)
        {
            try
            {
                // Compares the last four characters without regard to case; any ending other than
                // ".XML" takes the text path. A name shorter than four characters throws in
                // Substring and ends as false in the catch below.
                _flagEhArquivoXML = NomeArquivo.Substring(NomeArquivo.Length - 4, 4).ToUpper().Equals(".XML");
                if(_flagEhArquivoXML)
                {
                    if (!abrirArquivoXML(NomeArquivo))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!abrirArquivoTXT(NomeArquivo))
                    {
                        return false;
                    }
                }
                
            }
            catch
            {
                return false;
            }
            return true;
        }

        protected bool abrirArquivoXML(string NomeArquivo)
        {
            try
            {
                Arquivo_XML = new XmlDocument();
                // With no resolver, Load does not fetch external DTDs or entities that the
                // document references.
                Arquivo_XML.XmlResolver = null;
                Arquivo_XML.Load(NomeArquivo);
                if (Arquivo_XML.DocumentElement.Name != NoDocumentoXml)
                {
                    return false;
                }
                // One emission per child of seguro_emitido. If that element is missing, the
                // indexer yields null, the access throws and the method returns false.
                totalEmissoes = Arquivo_XML[NoDocumentoXml]["seguro_emitido"].ChildNodes.Count;
            }
            catch
            {
                return false;
            }
            return true;
			
        }

        protected bool abrirArquivoTXT(string NomeArquivo)
        {
            try
            { 
                srAquivoEmissaoTXT = new StreamReader(NomeArquivo);
                // Subtracts one for the header, so a header plus three records gives 3. The reader
                // opened above is separate, and its first ReadLine consumes that header.
                totalEmissoes = File.ReadAllLines(NomeArquivo).Length - 1;
                linhaDoArquivoCSV = srAquivoEmissaoTXT.ReadLine();
                // An empty file throws here into the catch below, so the caller gets false and not
                // the message.
                if (linhaDoArquivoCSV == null)
                {
                    throw new Exception("Arquivo de Importação de Proposta Bradesco vazio ou inválido.");
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        protected override bool lerArquivo(string NomeArq)
        {
            try
            {
                if (_flagEhArquivoXML)
                {
                    if (!lerArquivoXML(NomeArq))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!lerArquivoTXT(NomeArq))
                    {
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        protected bool lerArquivoXML(string NomeArq)
        {
            bool flag = false;
            // A file whose root differs is counted in _NaoSaoArquivosImportacao, and reading
            // stops.
            if (Arquivo_XML.DocumentElement.Name != NoDocumentoXml)
            {
                _NaoSaoArquivosImportacao++;
                return false;
            }

            // Each record is mapped on its own: a failing record is logged and the loop goes on.
            // The file is therefore still marked as fully read, and the method returns true.
            foreach(XmlNode chave in Arquivo_XML[NoDocumentoXml]["seguro_emitido"].ChildNodes)
            {
                try
                {
                    Inicializa_variaveis();
                    campos = chave.ChildNodes;
                    Atualiza_Variaveis_Capa_Apolice_BRADESCOXML(campos);
                }
                catch (Exception e)
                {
                    registrarErro(dsDataset, "Não foi possível ler a apólice " + apoe_num_apolice + ".", e.Message);
                }
            }
            FlagLeituraCompletaArq = true;
            flag = true;
            return flag;
        }

        protected bool lerArquivoTXT(string NomeArq)
        {
            bool flag;
            try
            {
                // Unlike the XML path, the try wraps the whole loop. The first line that throws
                // stops the file, logs one error and leaves FlagLeituraCompletaArq unset.
                while ((linhaDoArquivoCSV = srAquivoEmissaoTXT.ReadLine()) != null)
                {
                    // A plain split on ';' with no quoting. A line with fewer columns than the
                    // highest index read throws IndexOutOfRangeException.
                    linhaSeparadaEmColunas = linhaDoArquivoCSV.Split(new char[] { ';' });
                    Inicializa_variaveis();
                    Atualiza_Variaveis_Capa_Apolice_BRADESCOTXT(linhaSeparadaEmColunas);
                }
                FlagLeituraCompletaArq = true;
                flag = true;
            }
            catch (Exception e)
            {
                registrarErro(dsDataset, "Não foi possível ler a apólice " + apoe_num_apolice + ".", e.Message);
                flag = false;
            }
            return flag;
        }

        private bool Atualiza_Variaveis_Capa_Apolice_BRADESCOXML(XmlNodeList Lista)
        {
            XmlNode no;
            bool flag = false;
            no = Lista[CAPOLC];
            string a = no.Name;
            apoe_num_apolice = no.InnerText.Trim();

            no = Lista[ISEGRD];
            a = no.Name;
            cliente = no.InnerText.Trim();
            nome = cliente;

            // Ramo code "990" marks the record as auto, which later decides whether the
            // installments and chassis fields are read.
            FlagEhRamoAuto = (Lista[CRAMO_APOLC].InnerText.Trim().Equals("990"));
            ramoLidoDoArquivo = Lista[CRAMO_APOLC].InnerText.Trim();

            no = Lista[CNRO_PPSTA_APOLC];
            a = no.Name;
            apoe_num_seg = no.InnerText.Trim();
            proposta_porto_codigo_interno = apoe_num_seg;

            no = Lista[DEMIS_APOLC];
            a = no.Name;
            // The field is expected as eight digits, year then month then day. Characters 6-7, 4-5
            // and 0-3 are rearranged to DD/MM/YYYY; a shorter value throws in Substring.
            apoe_dt_emissao = no.InnerText.Trim().Substring(6, 2) + "/" +
                                no.InnerText.Trim().Substring(4, 2) + "/" +
                                no.InnerText.Trim().Substring(0, 4);

            no = Lista[DINIC_VGCIA];
            a = no.Name;
            apoe_vigencia_desde = no.InnerText.Trim().Substring(6, 2) + "/" +
                                    no.InnerText.Trim().Substring(4, 2) + "/" +
                                    no.InnerText.Trim().Substring(0, 4);

            no = Lista[DFIM_VGCIA];
            a = no.Name;
            apoe_vigencia_ate = no.InnerText.Trim().Substring(6, 2) + "/" +
                                no.InnerText.Trim().Substring(4, 2) + "/" +
                                no.InnerText.Trim().Substring(0, 4);

            tot_itens = "1";

            no = Lista[VTOT_PRMIO_SEGUR];
            a = no.Name;
            // The dot is turned into a comma before double.Parse, which uses the current culture.
            // So "1234.56" is read as 1234.56 only where the decimal separator is a comma. An
            // empty value throws here.
            apoe_idx_premio = double.Parse(no.InnerText.Trim().Replace('.', ','));

            no = Lista[CCPF_CNPJ];
            a = no.Name;
            cpf_cnpj = no.InnerText.Trim().TrimStart(new char[] {'0'});
            if (cpf_cnpj.Length <= 11)
            {
                // Leading zeros are stripped first. Up to 11 digits are then padded to 11 with a
                // hyphen before the last two, e.g. "12345678901" becomes "123456789-01".
                cpf_cnpj = cpf_cnpj.PadLeft(11, '0');
                cpf_cnpj = cpf_cnpj.Substring(0, cpf_cnpj.Length - 2) + "-" + cpf_cnpj.Substring(cpf_cnpj.Length - 2, 2);
                
            }
            else if (cpf_cnpj.Length > 11)
            {
                // More than 11 digits are padded to 15, with "/" before the last six and "-"
                // before the last two, e.g. "12345678000190" becomes "012345678/0001-90".
                cpf_cnpj = cpf_cnpj.PadLeft(15, '0');
                cpf_cnpj = cpf_cnpj.Substring(0, cpf_cnpj.Length - 6) + "/" + cpf_cnpj.Substring(cpf_cnpj.Length - 6, 4) + "-" + cpf_cnpj.Substring(cpf_cnpj.Length - 2, 2);
            }


            if (Lista[4].InnerText.Trim() == "990")
            {
                no = Lista[QPREST_PRMIO_PG];
                // Installments are read only when the node at that position has this name;
                // otherwise tparc keeps the value set by Inicializa_variaveis.
                if (no.Name.Equals("QPREST_PRMIO_PG"))
                {
                    tparc = int.Parse(no.InnerText.Trim());
                }
                campo10 = Lista[CCHASI_VEIC].InnerText.Trim();
            }
                       
            // The row is inserted first; the update runs after it, and only when
            // _calcularPremioTotal is set.
            Insere_Apolices_DataTable();
            if (_calcularPremioTotal)
            {
                Atualiza_Apolices_DataTable();
            }
            flag = true;
            return flag;
        }

        /// <summary>
        /// Text counterpart of the XML mapper, with the same positions and formatting. It differs
        /// in rejecting an empty premium and in parsing installments without checking a field name.
        /// </summary>
        private bool Atualiza_Variaveis_Capa_Apolice_BRADESCOTXT(string[] linhaEmColunas)
        {
            bool flag = false;

            apoe_num_apolice = linhaEmColunas[CAPOLC];
            cliente = linhaEmColunas[ISEGRD].Trim();
            nome = cliente;

            ramoLidoDoArquivo = linhaEmColunas[CRAMO_APOLC].Trim();

            FlagEhRamoAuto = (ramoLidoDoArquivo.Equals("990"));

            apoe_num_seg = linhaEmColunas[CNRO_PPSTA_APOLC].Trim();
            proposta_porto_codigo_interno = apoe_num_seg;

            apoe_dt_emissao = linhaEmColunas[DEMIS_APOLC].Trim().Substring(6, 2) + "/" +
                                linhaEmColunas[DEMIS_APOLC].Trim().Substring(4, 2) + "/" +
                                linhaEmColunas[DEMIS_APOLC].Trim().Substring(0, 4);

            apoe_vigencia_desde = linhaEmColunas[DINIC_VGCIA].Trim().Substring(6, 2) + "/" +
                                linhaEmColunas[DINIC_VGCIA].Trim().Substring(4, 2) + "/" +
                                linhaEmColunas[DINIC_VGCIA].Trim().Substring(0, 4);

            apoe_vigencia_ate = linhaEmColunas[DFIM_VGCIA].Trim().Substring(6, 2) + "/" +
                                linhaEmColunas[DFIM_VGCIA].Trim().Substring(4, 2) + "/" +
                                linhaEmColunas[DFIM_VGCIA].Trim().Substring(0, 4);

            tot_itens = "1";

            // An empty premium logs an error and returns false before any insert, so the line is
            // skipped. lerArquivoTXT does not use this result and moves on to the next line.
            if (!linhaEmColunas[VTOT_PRMIO_SEGUR].Trim().Equals(""))
            {
                apoe_idx_premio = double.Parse(linhaEmColunas[VTOT_PRMIO_SEGUR].Trim().Replace('.', ','));
            }
            else
            {
                registrarErro(dsDataset, "Prêmio Líquido da apólice não informado.", "");
                return flag;
            }
            
            cpf_cnpj = linhaEmColunas[CCPF_CNPJ].Trim().TrimStart(new char[] {'0'});
            if (cpf_cnpj.Length <= 11)
            {
                cpf_cnpj = cpf_cnpj.PadLeft(11, '0');
                cpf_cnpj = cpf_cnpj.Substring(0, cpf_cnpj.Length - 2) + "-" + cpf_cnpj.Substring(cpf_cnpj.Length - 2, 2);

            }
            else if (cpf_cnpj.Length > 11)
            {
                cpf_cnpj = cpf_cnpj.PadLeft(15, '0');
                cpf_cnpj = cpf_cnpj.Substring(0, cpf_cnpj.Length - 6) + "/" + cpf_cnpj.Substring(cpf_cnpj.Length - 6, 4) + "-" + cpf_cnpj.Substring(cpf_cnpj.Length - 2, 2);
            }

            // For auto lines, a non-numeric installments column throws in int.Parse, and that ends
            // the whole file in lerArquivoTXT.
            if (linhaEmColunas[4].Trim() == "990")
            {
                tparc = int.Parse(linhaEmColunas[QPREST_PRMIO_PG].Trim());
                campo10 = linhaEmColunas[CCHASI_VEIC].Trim();
            }

            Insere_Apolices_DataTable();
            if (_calcularPremioTotal)
            {
                Atualiza_Apolices_DataTable();
            }
            flag = true;
            return flag;
        }

        protected override bool Trata_Diferenca_Especifica_Seguradora()
        {
            return true;
        }

        protected override string fecharArquivo()
        {
            if (_flagEhArquivoXML)
            {
                Arquivo_XML = null;
            }
            else
            {
                srAquivoEmissaoTXT.Close();
            }

            return "Importação de Emissão Bradesco - Fechar Arq: " + MascaraArquivos;
        }

        /// <summary>
        /// Turns an empty value into "0" and commas into dots, e.g. "12,5" becomes "12.5".
        /// </summary>
        private string Formata_Valor_Ponto(string valor)
        {
            if (valor.Equals(""))
            {
                valor = "0";
            }
            if (valor.IndexOf(',') > -1)
            {
                valor = valor.Replace(',', '.');
            }
            return valor;
        }
        #endregion
    }

}
