/*
 * Reloads a set of vehicle-insurance support tables in SQL Server from a fixed-width text file.
 * alimentarTabelasPorto drives the process: it clears seven tables, reinserts a built-in brand
 * list, then reads the file line by line. Each line that starts with "0" is routed by its second
 * character to a builder that cuts fixed columns and returns either an INSERT statement or an
 * empty string meaning "skip". The clause and model builders open their own connections to check
 * for codes already stored, and the model builder also looks up the brand description so it can
 * strip it from the model name. The transacao field is shared by the delete step and the brand
 * step, so calls on one instance must not overlap.
 */
using TelveTro;
using Meldarel.Lib.Constantes;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;

namespace VelbeRel
{
    public class TabelasDeApoioVelbeRel
    {
        /// <summary>
        /// Set by deletaTodasInformacoesAnteriores and Insere_Marca while they run, and cleared in
        /// their finally blocks, so it is only non-null inside one of those calls.
        /// </summary>
        private SqlTransaction transacao;
        /// <summary>
        /// Brand list built in the constructor and replaceable through Marcas. Insere_Marca copies
        /// its rows into porto_veiculo_marca, and Insere_Modelo treats the Codigo of its last row
        /// as the highest accepted brand code.
        /// </summary>
        private DataTable _Marcas;
        String ConnectionString;
        private string mensagemErro;
        /// <summary>
        /// Brand description found by the most recent Insere_Modelo lookup, or an empty string when
        /// the brand code is not in porto_veiculo_marca.
        /// </summary>
        private string aux_dmarca;
        /// <summary>
        /// Statement returned by the most recent builder call. An empty string tells the reading
        /// loop not to execute anything for that line.
        /// </summary>
        private string aux_sql;
        /// <summary>
        /// Builds the in-memory brand table at once, so Marcas can be read or replaced before
        /// alimentarTabelasPorto runs.
        /// </summary>
        public TabelasDeApoioVelbeRel(String ConnectionString)
        {
            this.ConnectionString = ConnectionString;
            inicializaObjetoComMarcasVeiculo();
        }
        /// <summary>
        /// Empties all seven support tables inside one serializable transaction, so either every
        /// delete takes effect or none does. Returns false after a rollback if any delete fails.
        /// </summary>
        private bool deletaTodasInformacoesAnteriores()
        {
            SqlConnection conexao_sql = new SqlConnection(ConnectionString);
            SqlCommand cmd_sql = new SqlCommand("", conexao_sql);

            try
            {
                conexao_sql.Open();
                transacao = conexao_sql.BeginTransaction(System.Data.IsolationLevel.Serializable);
                cmd_sql.Transaction = transacao;

                cmd_sql.CommandText = "delete from porto_veiculo_marca";
                cmd_sql.ExecuteNonQuery();
                cmd_sql.CommandText = "delete from porto_clausulas";
                cmd_sql.ExecuteNonQuery();
                cmd_sql.CommandText = "delete from porto_veiculo_modelo";
                cmd_sql.ExecuteNonQuery();
                cmd_sql.CommandText = "delete from porto_bonus";
                cmd_sql.ExecuteNonQuery();
                cmd_sql.CommandText = "delete from porto_acessorios";
                cmd_sql.ExecuteNonQuery();
                cmd_sql.CommandText = "delete from porto_seguradoras";
                cmd_sql.ExecuteNonQuery();
                cmd_sql.CommandText = "delete from porto_tabela_fipe";
                cmd_sql.ExecuteNonQuery();

                transacao.Commit();
            }
            catch (Exception)
            {
                // Undoes any deletes already run, so a failure leaves every table as it was before
                // the call.
                transacao.Rollback();
                return false;
            }
            finally
            {
                conexao_sql.Close();
                cmd_sql.Dispose();
                conexao_sql.Dispose();
                transacao = null;
            }
            return true;
        }
        /// <summary>
        /// Full reload. The steps run in this order: delete everything, insert brands, then parse
        /// the file. Returns false if the brand insert fails or if any exception escapes parsing,
        /// such as a missing file, a line too short for a builder's column cuts, or a failed insert
        /// that is not a model line. Rows inserted before such a failure stay in the database,
        /// because the file inserts run without a transaction.
        /// </summary>
        public bool alimentarTabelasPorto(string path_cadaut_txt)
        {
            StreamReader objReader;
            SqlConnection conexao_sql;
            SqlCommand cmd_sql;
            bool eh_tabela_vendedor;
            string linha;
            string ultimo_registro_verificado;

            // The connection string gets a suffix from CWB and the command gets CWB's timeout.
            // This applies only to this reading connection; the helper methods use the plain
            // ConnectionString.
            conexao_sql = new SqlConnection(ConnectionString + CWB.strTIMEOUT_CONNECTION);
            cmd_sql = new SqlCommand("", conexao_sql);
            cmd_sql.CommandTimeout = CWB.TIMEOUT_SQLCOMMAND;
            try
            {
                // Must run before Insere_Marca and the file inserts. Otherwise old rows would
                // stay, and the existence checks in the clause and model builders would skip lines
                // whose codes were already stored.
                deletaTodasInformacoesAnteriores();
                // Brands must be in porto_veiculo_marca before model lines are parsed, because
                // Insere_Modelo reads brand descriptions from that table.
                if (!Insere_Marca()) return false;

                // The file name from CWB is appended straight to the given path, so
                // path_cadaut_txt must already end with a directory separator. The text is decoded
                // with the platform default encoding.
                objReader = new StreamReader(path_cadaut_txt + CWB.ARQUIVO_TABELA_DE_APOIO_PORTO, System.Text.Encoding.Default);
                try
                {
                    eh_tabela_vendedor = false;
                    ultimo_registro_verificado = " ";
                    linha = objReader.ReadLine();
                    // One connection is opened for every statement the loop executes. Each
                    // statement commits on its own because no transaction is attached to cmd_sql.
                    conexao_sql.Open();
                    while (linha != null)
                    {
                        // A line counts as a table record only if it is at least two characters
                        // long, starts with "0", and its second character is one of 1, 3, 6, 7, 8
                        // or 9. For example, "03..." is a model line, while "02..." or "X3..." is
                        // not.
                        eh_tabela_vendedor = linha.Length >= 2 && linha.Substring(0, 1) == "0" && (linha.Substring(1, 1) == "1" || //Clausulas
                                                                                                                   linha.Substring(1, 1) == "3" || //Modelos
                                                                                                                   linha.Substring(1, 1) == "6" || //Bonus
                                                                                                                   linha.Substring(1, 1) == "7" || //Acessorios
                                                                                                                   linha.Substring(1, 1) == "8" || //Seguradoras
                                                                                                                   linha.Substring(1, 1) == "9");  //Fipe
                        // A non-record line ends reading when it is empty or starts with "1". Any
                        // other non-record line is skipped and the next line is read.
                        if (!eh_tabela_vendedor)
                        {
                            if (linha == "") break;
                            if (linha.Substring(0, 1) == "1") break; //Segurada	
                            else
                            {
                                linha = objReader.ReadLine();
                                continue;
                            }
                        }
                        // Only the six digits accepted above can reach this switch, so the default
                        // branch is reached only by lines already filtered out.
                        switch (linha.Substring(1, 1))
                        {
                            case "1": { aux_sql = Insere_Clausula(linha, linha.Substring(1, 1) != ultimo_registro_verificado); break; }
                            case "3": { aux_sql = Insere_Modelo(linha, linha.Substring(1, 1) != ultimo_registro_verificado); break; }
                            case "6": { aux_sql = Insere_Bonus(linha, linha.Substring(1, 1) != ultimo_registro_verificado); break; }
                            case "7": { aux_sql = Insere_Acessorio(linha, linha.Substring(1, 1) != ultimo_registro_verificado); break; }
                            case "8": { aux_sql = Insere_Seguradora(linha, linha.Substring(1, 1) != ultimo_registro_verificado); break; }
                            // Setting linha to null and continuing ends the while loop, so the
                            // first type-9 line stops all reading. That line and any line after it
                            // are not processed.
                            case "9": { linha = null; continue; }
                            default: break;
                        }
                        // Remembers the type of the last line handled. The builders receive true
                        // when the current line's type differs from this value, for example on the
                        // first "06" line after a run of "03" lines.
                        ultimo_registro_verificado = linha.Substring(1, 1);

                        // Builders return an empty string for lines to skip: excluded clauses,
                        // existing codes, out-of-range brands, or model lines whose parsing
                        // failed.
                        if (aux_sql != "")
                        {
                            cmd_sql.CommandText = aux_sql;
                            try
                            {
                                cmd_sql.ExecuteNonQuery();
                            }
                            catch (Exception)
                            {
                                // Only model inserts are allowed to fail without stopping the
                                // load. Any other failed insert is rethrown, which closes the
                                // reader and makes the method return false.
                                if (linha.Substring(1, 1).Equals("3"))
                                {
                                    //Ignorando erro de linhas duplicadas na tabela porto_veiculo_modelo
                                }
                                else
                                {
                                    throw;
                                }
                            }
                        }
                        linha = objReader.ReadLine();

                    }

                }
                finally
                {
                    objReader.Close();
                }
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                conexao_sql.Close();
                conexao_sql.Dispose();
                cmd_sql.Dispose();
                // Clears the shared field even though this method never sets it. After the call,
                // no transaction is left referenced.
                transacao = null;
            }
            return true;

        }

        /// <summary>
        /// Fills a two-column string table with four-digit, zero-padded brand codes in ascending
        /// numeric order. The codes have gaps and some descriptions repeat. The ascending order
        /// matters because Insere_Modelo uses the last row's code, "0274", as the highest brand
        /// code it accepts.
        /// </summary>
        private void inicializaObjetoComMarcasVeiculo()
        {
            _Marcas = new DataTable();
            _Marcas.Columns.Add("Codigo");
            _Marcas.Columns.Add("Descricao");
            _Marcas.Rows.Add("0001", "VOLKSWAGEN"); _Marcas.Rows.Add("0002", "CHEVROLET"); _Marcas.Rows.Add("0003", "FORD");
            _Marcas.Rows.Add("0004", "FIAT"); _Marcas.Rows.Add("0005", "GURGEL"); _Marcas.Rows.Add("0006", "PUMA");
            _Marcas.Rows.Add("0007", "TOYOTA"); _Marcas.Rows.Add("0008", "CHRYSLER"); _Marcas.Rows.Add("0009", "ENGESA");
            _Marcas.Rows.Add("0010", "YAMAHA"); _Marcas.Rows.Add("0011", "HONDA"); _Marcas.Rows.Add("0012", "AGRALE");
            _Marcas.Rows.Add("0013", "DODGE"); _Marcas.Rows.Add("0014", "VESPA"); _Marcas.Rows.Add("0015", "JEEP");
            _Marcas.Rows.Add("0016", "CALOI"); _Marcas.Rows.Add("0017", "PLYMOUTH"); _Marcas.Rows.Add("0022", "PIAGGIO");
            _Marcas.Rows.Add("0023", "MERCEDES BENZ"); _Marcas.Rows.Add("0024", "SCANIA VABIS"); _Marcas.Rows.Add("0025", "VOLVO");
            _Marcas.Rows.Add("0026", "REBOQUE"); _Marcas.Rows.Add("0027", "MODELO ESPECIAL"); _Marcas.Rows.Add("0028", "SAAB");
            _Marcas.Rows.Add("0029", "MODELO ESPECIAL"); _Marcas.Rows.Add("0030", "SEMI REBOQUE"); _Marcas.Rows.Add("0034", "WILLYS JEEP");
            _Marcas.Rows.Add("0035", "FNM"); _Marcas.Rows.Add("0036", "MOTO IMPORTADA"); _Marcas.Rows.Add("0037", "[*]");
            _Marcas.Rows.Add("0039", "MILLER"); _Marcas.Rows.Add("0040", "MAQS./EQUIPTOS."); _Marcas.Rows.Add("0042", "INVEL");
            _Marcas.Rows.Add("0043", "TRAILLER"); _Marcas.Rows.Add("0045", "DKW"); _Marcas.Rows.Add("0046", "LADA");
            _Marcas.Rows.Add("0048", "MOTOR HOME"); _Marcas.Rows.Add("0049", "[*] DIVERSOS"); _Marcas.Rows.Add("0050", "KIA");
            _Marcas.Rows.Add("0052", "SUZUKI"); _Marcas.Rows.Add("0053", "MODELO ESPECIAL"); _Marcas.Rows.Add("0057", "JOTAVE");
            _Marcas.Rows.Add("0058", "DAIHATSU"); _Marcas.Rows.Add("0059", "CITROEN"); _Marcas.Rows.Add("0060", "DAEWOO");
            _Marcas.Rows.Add("0061", "ASIA"); _Marcas.Rows.Add("0062", "ALFA ROMEO"); _Marcas.Rows.Add("0063", "AUDI");
            _Marcas.Rows.Add("0064", "BMW"); _Marcas.Rows.Add("0065", "HYUNDAI"); _Marcas.Rows.Add("0066", "ISUZU");
            _Marcas.Rows.Add("0067", "CHRYSLER/DODGE"); _Marcas.Rows.Add("0068", "MAZDA"); _Marcas.Rows.Add("0069", "MITSUBISHI");
            _Marcas.Rows.Add("0070", "NISSAN"); _Marcas.Rows.Add("0071", "SUBARU"); _Marcas.Rows.Add("0072", "LAND ROVER");
            _Marcas.Rows.Add("0073", "PEUGEOT"); _Marcas.Rows.Add("0074", "EAGLE"); _Marcas.Rows.Add("0075", "RENAULT");
            _Marcas.Rows.Add("0076", "BENTLEY"); _Marcas.Rows.Add("0077", "CHRYSLER/JEEP"); _Marcas.Rows.Add("0078", "DATSUN");
            _Marcas.Rows.Add("0079", "FERRARI"); _Marcas.Rows.Add("0080", "JAGUAR"); _Marcas.Rows.Add("0081", "PORSCHE");
            _Marcas.Rows.Add("0082", "ROLLS ROYCE"); _Marcas.Rows.Add("0083", "SEAT"); _Marcas.Rows.Add("0084", "DUCATI");
            _Marcas.Rows.Add("0085", "HARLEY DAVIDSON"); _Marcas.Rows.Add("0086", "HYOSUNG"); _Marcas.Rows.Add("0087", "KAWASAKI");
            _Marcas.Rows.Add("0088", "TRIUMPH"); _Marcas.Rows.Add("0089", "JIALING"); _Marcas.Rows.Add("0090", "JPX");
            _Marcas.Rows.Add("0091", "POLARIS"); _Marcas.Rows.Add("0092", "LANCIA"); _Marcas.Rows.Add("0093", "SANYANG");
            _Marcas.Rows.Add("0094", "KAHENA"); _Marcas.Rows.Add("0095", "MASERATI"); _Marcas.Rows.Add("0096", "SSANGYONG");
            _Marcas.Rows.Add("0097", "DAELIM"); _Marcas.Rows.Add("0098", "SUNDOWN"); _Marcas.Rows.Add("0099", "MAFERSA");
            _Marcas.Rows.Add("0100", "BRANDY"); _Marcas.Rows.Add("0101", "IVECO/FIAT"); _Marcas.Rows.Add("0102", "CADILLAC");
            _Marcas.Rows.Add("0103", "COMIL"); _Marcas.Rows.Add("0104", "NAVISTAR"); _Marcas.Rows.Add("0105", "AM GENERAL HUMMER");
            _Marcas.Rows.Add("0106", "MARCOPOLO"); _Marcas.Rows.Add("0107", "ASTON MARTIN"); _Marcas.Rows.Add("0108", "TROLLER");
            _Marcas.Rows.Add("0109", "APRILIA"); _Marcas.Rows.Add("0110", "EMME"); _Marcas.Rows.Add("0111", "LEXUS");
            _Marcas.Rows.Add("0112", "TUTTO"); _Marcas.Rows.Add("0113", "BUICK"); _Marcas.Rows.Add("0114", "GEO");
            _Marcas.Rows.Add("0115", "OLDSMOBILLE"); _Marcas.Rows.Add("0116", "OPEL"); _Marcas.Rows.Add("0118", "LINCOLN");
            _Marcas.Rows.Add("0119", "MERCURY TRACER"); _Marcas.Rows.Add("0120", "PONTIAC"); _Marcas.Rows.Add("0122", "ROVER");
            _Marcas.Rows.Add("0123", "KTM"); _Marcas.Rows.Add("0124", "L.AQUILA"); _Marcas.Rows.Add("0125", "KASINSKI");
            _Marcas.Rows.Add("0126", "CAGIVA"); _Marcas.Rows.Add("0127", "GUZZI"); _Marcas.Rows.Add("0128", "NISSIN");
            _Marcas.Rows.Add("0129", "KYMCO"); _Marcas.Rows.Add("0130", "SMART"); _Marcas.Rows.Add("0134", "MV AGUSTA");
            _Marcas.Rows.Add("0135", "MATRA"); _Marcas.Rows.Add("0136", "HUSQVARNA"); _Marcas.Rows.Add("0137", "MINI COOPER");
            _Marcas.Rows.Add("0138", "BYCRISTO"); _Marcas.Rows.Add("0139", "HUSABERG"); _Marcas.Rows.Add("0140", "CROSS LANDER");
            _Marcas.Rows.Add("0141", "TATA SAFARI"); _Marcas.Rows.Add("0142", "KENWORTH"); _Marcas.Rows.Add("0143", "TRIWAY");
            _Marcas.Rows.Add("0144", "THUNDER"); _Marcas.Rows.Add("0145", "THUNDER"); _Marcas.Rows.Add("0146", "AVIC");
            _Marcas.Rows.Add("0147", "BUELL"); _Marcas.Rows.Add("0148", "AMAZON TAPAJOS"); _Marcas.Rows.Add("0149", "MACK");
            _Marcas.Rows.Add("0150", "GAS GAS"); _Marcas.Rows.Add("0151", "BENELLI"); _Marcas.Rows.Add("0152", "GARINI");
            _Marcas.Rows.Add("0153", "ZHONGYU"); _Marcas.Rows.Add("0154", "MAHINDRA"); _Marcas.Rows.Add("0155", "CHANA");
            _Marcas.Rows.Add("0156", "NEOBUS"); _Marcas.Rows.Add("0157", "LOBINI"); _Marcas.Rows.Add("0158", "FYM");
            _Marcas.Rows.Add("0159", "MVK"); _Marcas.Rows.Add("0160", "LONCIN"); _Marcas.Rows.Add("0161", "TRAXX");
            _Marcas.Rows.Add("0162", "MIZA"); _Marcas.Rows.Add("0163", "GREEN"); _Marcas.Rows.Add("0164", "SHINERAY");
            _Marcas.Rows.Add("0165", "AMAZONAS"); _Marcas.Rows.Add("0166", "BRAVA"); _Marcas.Rows.Add("0167", "FOX");
            _Marcas.Rows.Add("0168", "WUYANG"); _Marcas.Rows.Add("0169", "EFFA"); _Marcas.Rows.Add("0175", "DAFRA");
            _Marcas.Rows.Add("0176", "DAYANG"); _Marcas.Rows.Add("0177", "HAOBAO"); _Marcas.Rows.Add("0178", "JIAPENG");
            _Marcas.Rows.Add("0179", "MALAGUTI"); _Marcas.Rows.Add("0180", "DAYUN"); _Marcas.Rows.Add("0181", "GREAT WALL");
            _Marcas.Rows.Add("0182", "SKODA"); _Marcas.Rows.Add("0183", "LON-V"); _Marcas.Rows.Add("0184", "BASHAN");
            _Marcas.Rows.Add("0185", "ZEJHIANG"); _Marcas.Rows.Add("0186", "LOTUS"); _Marcas.Rows.Add("0187", "BRP");
            _Marcas.Rows.Add("0188", "JONNY"); _Marcas.Rows.Add("0189", "CHERY"); _Marcas.Rows.Add("0190", "HOTSNAKE");
            _Marcas.Rows.Add("0191", "BIMOTA"); _Marcas.Rows.Add("0192", "HAFEI"); _Marcas.Rows.Add("0193", "JIMBEI");
            _Marcas.Rows.Add("0194", "ITALIKA"); _Marcas.Rows.Add("0195", "KIN"); _Marcas.Rows.Add("0196", "BUENO");
            _Marcas.Rows.Add("0197", "IROS"); _Marcas.Rows.Add("0198", "LEOPARD"); _Marcas.Rows.Add("0199", "LAMBORGHINI");
            _Marcas.Rows.Add("0201", "MRX"); _Marcas.Rows.Add("0202", "ZHONGXING"); _Marcas.Rows.Add("0203", "TAC");
            _Marcas.Rows.Add("0204", "PEGASSI"); _Marcas.Rows.Add("0205", "SINOTRUK"); _Marcas.Rows.Add("0206", "LIFAN");
            _Marcas.Rows.Add("0207", "JOHNNYPAG"); _Marcas.Rows.Add("0208", "REGAL RAPTOR"); _Marcas.Rows.Add("0209", "JAC MOTORS");
            _Marcas.Rows.Add("0210", "CYCLETECH"); _Marcas.Rows.Add("0211", "SACHS"); _Marcas.Rows.Add("0212", "DUCAR");
            _Marcas.Rows.Add("0213", "MAN REBOCADOR"); _Marcas.Rows.Add("0214", "MORRIS GARAGES"); _Marcas.Rows.Add("0215", "HONGXING");
            _Marcas.Rows.Add("0216", "MOTOCAR"); _Marcas.Rows.Add("0217", "PANYU"); _Marcas.Rows.Add("0218", "NORTHSTAR/MOTOR");
            _Marcas.Rows.Add("0219", "FOTON"); _Marcas.Rows.Add("0220", "VENTO"); _Marcas.Rows.Add("0221", "CHANGAN");
            _Marcas.Rows.Add("0222", "AUGURI"); _Marcas.Rows.Add("0223", "FLASH"); _Marcas.Rows.Add("0224", "BENZHOU");
            _Marcas.Rows.Add("0225", "PRO TORK"); _Marcas.Rows.Add("0226", "MARVA"); _Marcas.Rows.Add("0228", "ALFABUS");
            _Marcas.Rows.Add("0229", "RELY"); _Marcas.Rows.Add("0230", "NIPPONIA"); _Marcas.Rows.Add("0231", "PGO");
            _Marcas.Rows.Add("0232", "BR"); _Marcas.Rows.Add("0234", "ROYAL"); _Marcas.Rows.Add("0235", "TANGJUN");
            _Marcas.Rows.Add("0237", "DANK"); _Marcas.Rows.Add("0238", "QUADRO"); _Marcas.Rows.Add("0239", "CHITUMA");
            _Marcas.Rows.Add("0240", "MAXIBUS"); _Marcas.Rows.Add("0241", "BRAVAX"); _Marcas.Rows.Add("0242", "EVETECH");
            _Marcas.Rows.Add("0243", "DAF"); _Marcas.Rows.Add("0244", "FELZA"); _Marcas.Rows.Add("0245", "AGAR");
            _Marcas.Rows.Add("0246", "RAM"); _Marcas.Rows.Add("0247", "RENAULT/DACIA"); _Marcas.Rows.Add("0248", "DFM");
            _Marcas.Rows.Add("0249", "VICTORY"); _Marcas.Rows.Add("0250", "BYD"); _Marcas.Rows.Add("0251", "JETMAX");
            _Marcas.Rows.Add("0252", "ALAN MOTORS"); _Marcas.Rows.Add("0253", "LANDWIND"); _Marcas.Rows.Add("0254", "GEELY");
            _Marcas.Rows.Add("0255", "TESLA"); _Marcas.Rows.Add("0256", "ATMA"); _Marcas.Rows.Add("0259", "CHIMPA/HONDA");
            _Marcas.Rows.Add("0260", "LAMBRETTA"); _Marcas.Rows.Add("0262", "ZNA"); _Marcas.Rows.Add("0263", "ZOTYE");
            _Marcas.Rows.Add("0264", "BULL"); _Marcas.Rows.Add("0266", "JONWAY"); _Marcas.Rows.Add("0267", "INDIAN");
            _Marcas.Rows.Add("0268", "MCLAREN"); _Marcas.Rows.Add("0269", "ZANELLA"); _Marcas.Rows.Add("0270", "VMOTO");
            _Marcas.Rows.Add("0271", "MOTORINO"); _Marcas.Rows.Add("0272", "MAGRAO"); _Marcas.Rows.Add("0274", "BUGGY&CIA");
        }
        /// <summary>
        /// Copies every row of _Marcas into porto_veiculo_marca inside one serializable
        /// transaction, so a single failed row rolls back all brand inserts and returns false.
        /// </summary>
        private bool Insere_Marca()
        {
            SqlConnection conexao_sql = new SqlConnection(ConnectionString);
            SqlCommand cmd_sql = new SqlCommand("", conexao_sql);
            String codigo = "";
            String descricao = "";
            int i;

            try
            {
                conexao_sql.Open();
                transacao = conexao_sql.BeginTransaction(System.Data.IsolationLevel.Serializable);
                cmd_sql.Transaction = transacao;
                for (i = 0; i < _Marcas.Rows.Count; i++)
                {
                    codigo = _Marcas.Rows[i]["Codigo"].ToString();
                    descricao = _Marcas.Rows[i]["Descricao"].ToString();
                    // Rows with an empty code are skipped, which matters only when Marcas has been
                    // replaced with a table holding such rows.
                    if (codigo != "")
                    {
                        cmd_sql.CommandText = "insert into porto_veiculo_marca (pvm_codigo, pvm_descricao) values (@codigo, @descricao)";
                        // The same command is reused for each row. Clearing the parameters first
                        // keeps @codigo and @descricao from being added a second time on the next
                        // row.
                        cmd_sql.Parameters.Clear();
                        cmd_sql.Parameters.AddWithValue("@codigo", codigo);
                        cmd_sql.Parameters.AddWithValue("@descricao", descricao);
                        cmd_sql.ExecuteNonQuery();
                    }
                }

                transacao.Commit();
            }
            catch (Exception)
            {
                // Discards any brand rows already inserted in this call, leaving
                // porto_veiculo_marca as the earlier delete step left it.
                transacao.Rollback();

                return false;
            }
            finally
            {
                conexao_sql.Close();
                conexao_sql.Dispose();
                cmd_sql.Dispose();
                transacao = null;
            }

            return true;

        }
        /// <summary>
        /// Cuts the clause code from characters 2 to 4 and the description from characters 7 to 84,
        /// so the line must be at least 85 characters long. For example, a line beginning "0112345"
        /// gives code "123" and a skip key of "45". Returns "" when the skip key is "03" or when
        /// the code already exists.
        /// </summary>
        private string Insere_Clausula(string linha, bool mostra_msg_label)
        {
            //Linha Padrão
            //410200UNI VIDA E PREVIDENCIA S.A.                             09/11/2011
            SqlConnection conexao = new SqlConnection(ConnectionString);
            // This check and the column cuts run outside the try block. A line shorter than the
            // cuts need throws up to alimentarTabelasPorto, which then returns false.
            string aux_old_codigo = linha.Substring(5, 2).Trim();

            if (aux_old_codigo == "03")
                return "";

            string codigo = linha.Substring(2, 3).Trim();
            string aux_descricao = linha.Substring(7, 78).Trim();

            string retorno;

            string insert = "insert into porto_clausulas (pc_codigo_porto, pc_descricao) values ('" + codigo.Replace("'", "''") + "', '" + aux_descricao.Replace("'", "''") + "')";
            retorno = insert;
            try
            {
                conexao.Open();
                // The check runs on a separate connection, but the caller executes each insert
                // before reading the next line. So a second line in the file with the same clause
                // code sees the first row and is skipped.
                SqlCommand cmd_sql_teste = new SqlCommand("Select 1 from porto_clausulas where pc_codigo_porto = @codigo", conexao);
                cmd_sql_teste.Parameters.AddWithValue("@codigo", codigo);

                using (cmd_sql_teste)
                {
                    SqlDataReader dr = cmd_sql_teste.ExecuteReader();
                    if (dr.HasRows)
                        retorno = "";
                    dr.Close();
                }
            }
            finally
            {
                conexao.Close();
                conexao.Dispose();
            }
            return retorno;

        }
        /// <summary>
        /// Takes the model code as the six untrimmed characters at positions 5 to 10 and the brand
        /// code as the four characters at 11 to 14. The name text starts at position 19. Returns ""
        /// when the brand code is above the last code in Marcas, the model code already exists, or
        /// any lookup or cut inside the try block fails.
        /// </summary>
        private string Insere_Modelo(string linha, bool mostra_msg_label)
        {
            //Linha Padrão
            //310201AELF FILTRO \AR A\OLEO MANN          0035 AELF FILTRO \AR A\OLEO MANN 
            //31 0202A 4 RODAS         0007A 4 RODAS
            SqlConnection conexao = new SqlConnection(ConnectionString);
            SqlCommand cmd_aux = new SqlCommand("", conexao);
            SqlDataReader dr;
            string aux_string, aux_codigo, aux_marca;
            string retorno;

            string codigo = linha.Substring(5, 6);
            aux_marca = linha.Substring(11, 4);
            // Reads the last row through the Marcas property, which returns the same _Marcas
            // table.
            aux_codigo = _Marcas.Rows[Marcas.Rows.Count - 1]["Codigo"].ToString();
            // This comparison runs outside the try block. With the built-in list the limit is 274,
            // so a brand code of "0300" is skipped. A non-numeric brand code throws a format
            // exception, which makes alimentarTabelasPorto return false.
            if (Convert.ToInt32(aux_marca) > Convert.ToInt32(aux_codigo))
            {
                return "";
            }
            // Drops the first 19 characters, so the name text starts at index 0 for the cuts
            // below.
            linha = linha.Substring(19);

            try
            {
                conexao.Open();

                // Looks the brand up in the database table that Insere_Marca filled, not in the
                // in-memory _Marcas table.
                cmd_aux.CommandText = "SELECT pvm_descricao from porto_veiculo_marca WHERE pvm_codigo = @marca";
                cmd_aux.Parameters.AddWithValue("@marca", aux_marca);
                dr = cmd_aux.ExecuteReader();
                if (dr.HasRows)
                {
                    dr.Read();
                    aux_dmarca = dr["pvm_descricao"].ToString();
                }
                else
                    aux_dmarca = "";
                dr.Close();
                // Needs at least 100 characters after position 19, meaning a line of 119 or more.
                // A shorter line throws inside the try block, and the line is skipped.
                aux_string = linha.Substring(0, 100);
                if (aux_dmarca != "")
                {
                    // Assumes the name text starts with the brand description and removes that
                    // many characters. For example, with brand "FIAT" and text "FIAT UNO MILLE
                    // ...", the next two steps give "UNO MILLE".
                    aux_string = aux_string.Substring(aux_dmarca.Length);
                }
                aux_string = aux_string.Substring(0, 50).Trim();
                if (aux_string == "")
                {
                    // When nothing is left after the brand prefix is removed, the brand
                    // description itself becomes the model description.
                    aux_string = aux_dmarca;
                }
                cmd_aux.CommandText = "Select 1 from porto_veiculo_modelo where pvmod_codigo_porto = @codigo";
                cmd_aux.Parameters.Clear();
                cmd_aux.Parameters.AddWithValue("@codigo", codigo);
                dr = cmd_aux.ExecuteReader();
                if (!dr.HasRows)
                {
                    dr.Close();
                    aux_string = aux_string.Replace("'", "''");
                    retorno = "insert into porto_veiculo_modelo (pvmod_codigo_porto, pvm_codigo, pvmod_descricao) values ('" + codigo.Replace("'", "''") + "', '" + aux_marca.Replace("'", "''") + "', '" + aux_string + "')";
                }
                else
                {
                    dr.Close();
                    retorno = "";
                }
            }
            catch (Exception)
            {
                // Any failure here is turned into a skip, so a bad model line is dropped without
                // stopping the load.
                retorno = "";
            }
            finally
            {
                conexao.Close();
                conexao.Dispose();
                cmd_aux.Dispose();
            }
            return retorno;
        }
        /// <summary>
        /// Cuts tariff number, location class and bonus class as three-character fields at
        /// positions 2, 5 and 8. The percentage is built from positions 11 to 13 and 14 to 15. For
        /// example, "010" and "15" become "010,15", and the insert stores "010.15". There is no
        /// existence check, so a duplicate row here fails the whole load.
        /// </summary>
        private string Insere_Bonus(string linha, bool mostra_msg_label)
        {
            //Linha Padrão
            //3602010022010,15
            string num_tarifa = linha.Substring(2, 3).Trim();
            string classe_localizacao = linha.Substring(5, 3).Trim();
            string classe_bonus = linha.Substring(8, 3).Trim();
            string bonus = linha.Substring(11, 3).Trim() + "," + linha.Substring(14, 2).Trim();

            string retorno;
            retorno = "insert into porto_bonus (pb_num_tarifa, pb_classe_localizacao, pb_classe_bonus, pb_perc_bonus) values ('" + num_tarifa.Replace("'", "''") + "', '" + classe_localizacao.Replace("'", "''") + "', '" + classe_bonus.Replace("'", "''") + "', '" + bonus.Replace(',', '.').Replace("'", "''") + "')"; ;
            return retorno;
        }
        /// <summary>
        /// Cuts the code from positions 2 to 6, the type from 7 to 8 and the reference from 9 to
        /// 12. Everything from position 13 is the description, truncated to 40 characters and left
        /// untrimmed, so trailing spaces within those 40 characters are stored.
        /// </summary>
        private string Insere_Acessorio(string linha, bool mostra_msg_label)
        {
            //Linha Padrão
            //370347S 20100143AERONAUTICA MILITAR30/09/2012
            string cod_porto = linha.Substring(2, 5).Trim();
            string tipo = linha.Substring(7, 2).Trim();
            string referencia = linha.Substring(9, 4).Trim();
            linha = linha.Substring(13);
            string aux = linha;
            if (aux.Length > 40) aux = aux.Substring(0, 40);
            string insert = "insert into porto_acessorios (pa_codigo_porto, pa_descricao, pa_referencia, pa_tipo) values ('" + cod_porto.Replace("'", "''") + "', '" + aux.Replace("'", "''") + "', '" + referencia.Replace("'", "''") + "', '" + tipo.Replace("'", "''") + "')";

            return insert;
        }
        /// <summary>
        /// Cuts the insurer code from positions 2 to 6 and keeps the next 20 characters, untrimmed,
        /// as the description. Any digits that follow within those 20 characters become part of the
        /// stored name.
        /// </summary>
        private string Insere_Seguradora(string linha, bool mostra_msg_label)
        {
            //Linha Padrão
            //3802100152360ATLANTICA SEGURADORA S/A      4240014102001
            string cod_porto = linha.Substring(2, 5).Trim();
            linha = linha.Substring(7);
            string aux = linha;
            if (aux.Length > 20) aux = aux.Substring(0, 20);
            string retorno;
            retorno = "insert into porto_seguradoras (ps_codigo_porto, ps_descricao) values ('" + cod_porto.Replace("'", "''") + "', '" + aux.Replace("'", "''") + "')";
            return retorno;
        }
        /// <summary>
        /// A plain get/set accessor. No method in this class assigns it.
        /// </summary>
        public string MensagemErro
        {
            get { return mensagemErro; }
            set { mensagemErro = value; }
        }
        /// <summary>
        /// Replacing this table changes what the next alimentarTabelasPorto call inserts as brands
        /// and the upper limit Insere_Modelo applies. A replacement needs Codigo and Descricao
        /// columns, and its numerically highest code must be in its last row.
        /// </summary>
        public DataTable Marcas
        {
            get { return _Marcas; }
            set { _Marcas = value; }
        }
    }

}
