/*
 * Decides whether ediweb codes are configured for the installation and checks that each configured
 * code maps to exactly one corretores_filiais row. ehClienteEdiweb gets the configured codes from
 * CControles.getCodigosEDIWEB and caches them in _codigosEdiweb and _ehClienteEdiweb. The
 * validation reads the codes stored in the table, builds a CCorretorFilial for each one and
 * publishes the map only when both sets agree. The query method leaves its reader in the shared dr
 * field, and the validation closes it afterwards. Static helpers build the ediweb folder path,
 * pick an insurer's subfolder and split a ';'-separated code list.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using RestSharp;
using RestSharp.Authenticators;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Meldarel.Lib
{
    public class CEdiweb
    {       
        string _connectionString;
        List<string> _codigosEdiweb;
        bool _ehClienteEdiweb;
        private Dictionary<string, CCorretorFilial> _dicCodigoEdiweb_ParCorretorFilial = new Dictionary<string, CCorretorFilial>();
        private SqlConnection conn;
        private SqlCommand cmd;
        private SqlDataReader dr;

        /// <summary>
        /// Chave codigo ediweb
        /// Valor Corretor/Filial
        /// </summary>
        public Dictionary<string, CCorretorFilial> DicCodigoEdiweb_ParCorretorFilial
        {
            get { return _dicCodigoEdiweb_ParCorretorFilial; }
            set { _dicCodigoEdiweb_ParCorretorFilial = value; }
        }

        public List<string> Codigo_ediweb
        {
            get { return _codigosEdiweb; }
            set { _codigosEdiweb = value; }
        }

        public bool EhClienteEdiweb
        {
            get { return _ehClienteEdiweb; }
            set { _ehClienteEdiweb = value; }
        }


        public CEdiweb(string connectionString)
        {
            _connectionString = connectionString;
        }

        public static string consultaPathEDIWEB(string codigo_SUSEP_Seguradora)
        {
            // The path is the three Constantes.CWB values concatenated in this order.
            return (Constantes.CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL + Constantes.CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL + Constantes.CWB.vPATH_EDIWEB_CLOUD_MELDAREL );
        }

        /// <summary>
        /// Maps a SUSEP code string to its subfolder constant by exact match. "51851" is a separate
        /// key from "5185". An unknown code throws, and the catch below rewraps it. For "9999", the
        /// message is the "Não foi possível determinar…" text followed by the "Não existe
        /// subpasta…" text.
        /// </summary>
        public static string consultaSubPastaEDIWEBporSeguradora(string codigo_SUSEP_Seguradora)
        {
            string subpasta = "";
            try
            {
                switch (codigo_SUSEP_Seguradora)
                {
                    case "5177":
                        subpasta = Constantes.CWB.vPATH_EDIWEB_RALTATEC;
                        break;
                    case "5355":
                        subpasta = Constantes.CWB.vPATH_EDIWEB_AZUL_SEGUROS;
                        break;
                    case "5444":
                        subpasta = Constantes.CWB.vPATH_EDIWEB_BRADESCO_SEGUROS;
                        break;
                    case "6572":
                        subpasta = Constantes.CWB.vPATH_EDIWEB_HDI_SEGUROS;
                        break;
                    case "5321":
                        subpasta = Constantes.CWB.vPATH_EDIWEB_ITAU_SEGUROS;
                        break;
                    case "5185":
                        subpasta = Constantes.CWB.vPATH_EDIWEB_LIBERTY_SEGUROS;
                        break;
                    case "51851":
                        subpasta = Constantes.CWB.vPATH_EDIWEB_ALIRO_SEGUROS;
                        break;
                    case "6238":
                        subpasta = Constantes.CWB.vPATH_EDIWEB_MAPFRE_SEGUROS;
                        break;
                    case "5886":
                        subpasta = Constantes.CWB.vPATH_EDIWEB_VELBEREL;
                        break;
                    case "5720":
                        subpasta = Constantes.CWB.vPATH_EDIWEB_ALVAVIK_SEGUROS;
                        break;
                    case "5118":
                        subpasta = Constantes.CWB.vPATH_EDIWEB_SUL_AMERICA_SEGUROS;
                        break;
                    case "5916":
                        subpasta = Constantes.CWB.vPATH_EDIWEB_TOKIO_MARINE_SEGUROS;
                        break;
                    default:
                        throw new Exception("Não existe subpasta EDIWEB relacionada ao código SUSEP '" + codigo_SUSEP_Seguradora + "'.");
                }
            }
            catch (Exception err)
            {
                throw new Exception("Não foi possível determinar a subpasta da seguradora de código SUSEP '" + codigo_SUSEP_Seguradora + "'.\n" + err.Message);
            }

            return subpasta;
        }

        /// <summary>
        /// Returns true when the configured code list is non-null and non-empty, and caches both
        /// the list and the result. Any failure sets the flag to false and throws a generic
        /// exception.
        /// </summary>
        public bool ehClienteEdiweb()
        {
            try
            {
                CControles cWB = new CControles(_connectionString);
                _codigosEdiweb = cWB.getCodigosEDIWEB();
                _ehClienteEdiweb = (_codigosEdiweb != null && _codigosEdiweb.Count > 0);
            }
            catch
            {
                _ehClienteEdiweb = false;
                throw new Exception("Não foi possível identificar a corretora é um cliente EDIWEB.");
            }
            return _ehClienteEdiweb;
        }

        /// <summary>
        /// This overload never throws. Any failure returns false. If the first call throws,
        /// codigo_ediweb stays null. A null list makes the Count access fail, which also gives
        /// false.
        /// </summary>
        public bool ehClienteEdiweb(out List<string> codigo_ediweb)
        {
            codigo_ediweb = null;
            try
            {
                ehClienteEdiweb();
                codigo_ediweb = _codigosEdiweb;
                return (_codigosEdiweb.Count > 0);
            }
            catch { return false; }
        }

        public string consultaStatusClienteEdiweb_PorSusepSeguradora(string codigoSusepSeguradora)
        {
            try
            {
                // && short-circuits, so the subfolder lookup runs only for ediweb clients. For a
                // non-client, an unknown insurer code returns "" instead of throwing.
                return ( ehClienteEdiweb() && consultaSubPastaEDIWEBporSeguradora(codigoSusepSeguradora) != "" ? "Cliente EDIWEB" : "");
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível consultar o status Ediweb do Cliente.\nErro: " + ex.Message);
            }
        }

        /// <summary>
        /// Splits on ';' after removing one trailing ';'. The entries are not trimmed. For example,
        /// "A;B;" gives [A, B], "A;;B" gives [A, "", B], ";" gives a single empty entry, and null
        /// or whitespace-only input gives an empty list.
        /// </summary>
        public static List<string> splitCodigosEdiweb(string listaCodigosEdiweb)
        {
            if (listaCodigosEdiweb != null && listaCodigosEdiweb.Trim().Length > 0)
            {
                ///remove the last field if it has no codigo_ediweb
                if (listaCodigosEdiweb[listaCodigosEdiweb.Length-1].Equals(';')) 
                    listaCodigosEdiweb = listaCodigosEdiweb.Substring(0, listaCodigosEdiweb.Length - 1);

                List<string> l = new List<string>() ;
                foreach (string s in listaCodigosEdiweb.Split(';'))
                {
                    l.Add(s);
                }
                return l;
            }
            else 
                return new List<string>() ;
            
        }

        /// <summary>
        /// O método consulta o codigo_ediweb em corretores_filiais e compara com a lista  argListaCodigosEdiweb configurada em "configurações"
        /// A verificação deve ser realizada toda vez que o sistema for carregado ou os códigos Ediweb forem atualizados
        /// </summary>
        /// <param name="argListaCodigosEdiweb">Lista de códigos Ediweb autorizados</param>
        /// <returns>Retorna true quando todos os códigos Ediweb estão associados a um par corretor/filial único</returns>
        public bool validarIntegridadeCadastroDeCodigosEdiweb_todosAssociadosAparCorretorFilialUnico(List<string> argListaCodigosEdiweb)
        {
            // Each code read from the table may appear only once; a repeat throws before any
            // comparison is made. Every new CCorretorFilial runs its own query and throws if that
            // code's row is missing or duplicated. The map is published only when the counts are
            // equal and each configured code is a key. For example, configured [A, B] with table
            // rows A and B returns true, while rows A only fail the count check.
            try
            {

                Dictionary<string, CCorretorFilial > dicCodigosEdiweb = new Dictionary<string, CCorretorFilial>();

                // This call opens the shared dr reader and leaves it in the field. The finally
                // block below closes it.
                List<string> codigosEdiweb = this.consultarCorretorFilialComcodigoEdiweb();
                try
                {
                    foreach (string ce in codigosEdiweb)
                    {
                        if ( !dicCodigosEdiweb.ContainsKey(ce) )
                        {
                            CCorretorFilial cf = new CCorretorFilial(_connectionString, ce);
                            dicCodigosEdiweb.Add(ce, cf);
                        }
                        else
                            //O algoritmo não permite que um código ediweb seja associado a mais de um par corretor/filial.
                             throw new Exception("Codigo Ediweb '" + ce + "' associado a mais de um par corretor/filial no cadastro de corretores.");
                    }
                }
                finally
                {
                    dr.Close();
                    dr.Dispose();
                }

                //Compara a quantidade de pares corretor/filial identificados com a quantidade de códigos ediweb configurados no WinBonus
                if (argListaCodigosEdiweb.Count == dicCodigosEdiweb.Count)
                {
                    foreach (string ce in argListaCodigosEdiweb)
                    {
                        if (!dicCodigosEdiweb.ContainsKey(ce))
                            throw new Exception("Código Ediweb '" + ce + "' configurado no WinBônus não está associado a nenhum par corretor/filial.");
                    }
                    _dicCodigoEdiweb_ParCorretorFilial = dicCodigosEdiweb;
                    return true;
                }
                else
                    throw new Exception("O número de códigos Ediweb configurados é diferente do número de códigos Ediweb associados à corretores/filiais.");
            }
            catch (Exception ex)
            {
                throw new Exception("A lista de códigos ediweb não está íntegra. Erro: " + ex.Message + ".");
            }
        }



        /// <summary>
        /// Returns every non-null corfil_codigo_ediweb value in the order the server returns them.
        /// Duplicates are kept so that the caller can detect them. The connection is closed in the
        /// finally block before the caller receives the list. Any failure is replaced by a generic
        /// message.
        /// </summary>
        public List<string> consultarCorretorFilialComcodigoEdiweb()
        {
            try
            {

                conn = new SqlConnection(_connectionString);
                try
                {
                    conn.Open();
                    using (cmd = new SqlCommand("select corretor, filial, corfil_codigo_ediweb from corretores_filiais where corfil_codigo_ediweb IS NOT NULL" , conn))
                    {
                        dr = cmd.ExecuteReader();

                        List<string> lista = new List<string>();

                        while (dr.Read())
                        {
                            lista.Add(dr["corfil_codigo_ediweb"].ToString()); 
                        }
                        return lista;
                    }
                }
                finally
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            catch 
            {
                throw new Exception("Não foi possível consultar os pares Corretor/Filial associados a um código Ediweb.");
            }
        }



    }





}
