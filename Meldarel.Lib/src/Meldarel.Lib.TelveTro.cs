/*
 * Shared helpers of the partial class cTelveTro: SQL Server lookups that describe an insured
 * object, count sessions on a database and check or insert coverage links, plus string, form,
 * file-size, mailing-template, culture and network utilities. Define_Objeto_Seguro_ADO works
 * through the instance fields conn and cmd, opening conn and closing it again in one call. Cript
 * is a position-dependent character cipher; its reverse mode decrypts the stored SMTP password in
 * getConfiguracoesEmailControles and an admin login constant in Checa_Conexoes.
 * alterarConfguracoesRegionais saves the thread culture in a static field that
 * restaurarConfiguracoesRegionais puts back, so the two calls belong in that order.
 * Checa_Coberturas_Padrao opens conn before it calls Checa_Insere_Ramo_Cobertura, which runs its
 * commands on that same connection and transaction.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Net.Mail;
using System.Net;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Threading;
using RestSharp;
using RestSharp.Authenticators;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Meldarel.Lib
{
	// Classe de funções e procedimentos comuns
	public partial class cTelveTro
	{
        // retorna descrição do objeto do seguro
        public string Define_Objeto_Seguro_ADO(string proposta, bool mostra_arroba_endosso = true)
        {
            // The proposal number passes through protegerSqlInjection and is then bound as the
            // value of the shared proposal parameter in both queries below.
            proposta = protegerSqlInjection(proposta, "");

            // Open sits outside the try, so a failure to open reaches the caller as an exception
            // instead of the empty result. SqlConnection.Open throws on a connection that is
            // already open, so conn must be closed when this method is called.
            this.conn.Open();

            try
            {
                // cmd is an instance field. The same command object runs both queries and is
                // disposed in the finally block.
                cmd = new SqlCommand();
                cmd.Connection = conn;

                // Reads the item with the lowest apoeit_sequencial of the proposal, together with
                // the proposal's item count and the ramo's fantasy name from ramos. The parameter
                // placeholder appears twice in the text but is bound once.
                cmd.CommandText = "select apoeit_objeto_seguro, apoeit_sequencial, apoe_num_itens, r.ram_fantasia " +
                                  "from apolices_elem ae, apolice_elem_itens aei, ramos r " +
                                  "where ae.apoe_num_proposta = aei.apoe_num_proposta and " +
                                  "      ae.ramo = r.ramo and " +
                                  "      ae.apoe_num_proposta = " + Meldarel.Lib.Constantes.CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA + " and " +
                                  "      apoeit_sequencial = (select min (apoeit_sequencial) from apolice_elem_itens where apoe_num_proposta = " + Meldarel.Lib.Constantes.CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA + ")";
                // Clearing first and again in the finally matters because the parameter object
                // comes from a shared constant, and a SqlParameter cannot belong to two parameter
                // collections at once; the later Add or a later call would otherwise throw.
                cmd.Parameters.Clear();
                try
                {
                    // Sets the value on the shared parameter object itself, so it holds this
                    // proposal number until the next assignment.
                    cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramWB_APOLICES_ELEM_APOE_NUM_PROPOSTA).Value = proposta;

                    SqlDataReader dr = cmd.ExecuteReader();
                    try
                    {
                        // The fields Objeto, titens, itseq and r_fant are assigned only when a row
                        // comes back, and only the first row is read.
                        if (dr.HasRows)
                        {
                            dr.Read();

                            // Direct casts throw InvalidCastException when a column is DBNull; the
                            // outer catch then turns that into an empty result.
                            Objeto = (string)dr["apoeit_objeto_seguro"];
                            titens = (int)dr["apoe_num_itens"];
                            itseq = (int)dr["apoeit_sequencial"];
                            r_fant = (string)dr["ram_fantasia"];
                        }
                    }
                    finally
                    {
                        // The reader must be closed before the next ExecuteReader on this
                        // connection, unless the connection string enables multiple active result
                        // sets.
                        dr.Close();
                    }
                }
                finally
                {
                    cmd.Parameters.Clear();
                }


                // The first half returns, with primeiro = 1, the object of the same item sequence
                // in each endorsement whose apoe_num_proposta_orig is this proposal, has status
                // 'P' and is not cancelled. The second half returns a placeholder row with
                // primeiro = 2 for each such endorsement that lacks that item sequence. Ordering
                // by primeiro puts real objects before placeholders; no further order is set among
                // endorsements. itseq is written into the text as a number.
                cmd.CommandText = "select 1 as primeiro, apoeit_objeto_seguro from apolices_elem ae, apolice_elem_itens aei where " +
                                  "ae.apoe_num_proposta = aei.apoe_num_proposta and " +
                                  "ae.apoe_num_proposta_orig = " + Meldarel.Lib.Constantes.CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA + " and " +
                                  "apoe_status = 'P' and apoe_cancelada = 'N' and apoeit_sequencial = " + itseq +
                                  " UNION ALL " +
                                  "select 2 as primeiro, '!!!!' as apoeit_objeto_seguro from apolices_elem ae " +
                                  "LEFT OUTER JOIN apolice_elem_itens aei ON (ae.apoe_num_proposta = aei.apoe_num_proposta) " +
                                  "where ae.apoe_num_proposta_orig = " + Meldarel.Lib.Constantes.CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA + " and " +
                                  "apoe_status = 'P' and apoe_cancelada = 'N' and ae.apoe_num_proposta not in " +
                                  "(select ae.apoe_num_proposta from apolices_elem ae, apolice_elem_itens aei where " +
                                  "ae.apoe_num_proposta = aei.apoe_num_proposta and " +
                                  "ae.apoe_num_proposta_orig = " + Meldarel.Lib.Constantes.CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA + " and " +
                                  "apoe_status = 'P' and apoe_cancelada = 'N' and apoeit_sequencial = " + itseq + ") " +
                                  "order by primeiro";

                cmd.Parameters.Clear();
                try
                {
                    cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramWB_APOLICES_ELEM_APOE_NUM_PROPOSTA).Value = proposta;

                    SqlDataReader dr = cmd.ExecuteReader();

                    // Reset on every call, because aux_endosso is an instance field and its prefix
                    // would otherwise carry over from a previous proposal.
                    aux_endosso = "";
                    // The endorsement check applies only to single-item proposals. Any row,
                    // including a placeholder, marks the result with the "@ " prefix when
                    // mostra_arroba_endosso is true.
                    if (titens == 1 && dr.HasRows)
                    {
                        dr.Read();

                        if (mostra_arroba_endosso)
                        {
                            aux_endosso = "@ ";
                        }

                        // Only a primeiro = 1 row replaces the object. A placeholder keeps the
                        // object from the first query, so the result is "@ " plus the original
                        // object.
                        if ((int)dr["primeiro"] == 1)
                        {
                            Objeto = (string)dr["apoeit_objeto_seguro"];
                        }

                    }
                    // Closed before the finally block clears the parameters; an exception in Read
                    // or in the casts skips this line and goes to the outer catch.
                    dr.Close();

                }
                finally
                {
                    cmd.Parameters.Clear();
                }

                // Multi-item proposals ignore the endorsement rows. For example, titens 3 with
                // r_fant "AUTO" gives "VÁRIOS - AUTO" with no prefix, since aux_endosso stays
                // empty.
                if (titens > 1)
                {
                    Objeto = "VÁRIOS - " + r_fant;
                }
                // Example: a single-item proposal whose open endorsement holds the object "CASA B"
                // returns "@ CASA B", or "CASA B" when mostra_arroba_endosso is false.
                return aux_endosso + Objeto;
            }
            catch
            {
                // Any failure after the connection opens, such as a DBNull cast or a query error,
                // yields an empty string rather than an exception.
                return "";
            }
            finally
            {
                // Runs on every path after Open, including the early returns, so conn is closed
                // again whenever this method opened it.
                cmd.Dispose();
                conn.Close();
            }

                
        }




        /// <summary>
        /// Shifts each character by Cod, which starts at the given value (100 by default) and grows
        /// by one per position. Shifted or encrypted values in some ranges are swapped for fixed
        /// code points through the switches, and values that fall outside every handled range pass
        /// through unchanged. PCript = false runs the reverse mapping with the same starting Cod. A
        /// null Texto throws on Texto.Length, and an empty Texto returns "".
        /// </summary>
        public static string Cript(string Texto, bool PCript = true, int Cod = 100) 
        {
            // Built by string concatenation, one piece per input character at most; switch
            // defaults add nothing.
            string Temp = "";

            // Cod advances together with I, so the same character encrypts differently at each
            // position. For example, "AA" with Cod 100 gives code points 165 and 166.
            for (int I = 0; I <= Texto.Length - 1; Cod++, I++) 
            {
                if (PCript)
                {
                    // Num is the shifted code point. With Cod 100, 'A' (65) gives 165.
                    int Num = Texto[I] + Cod;
                    // Rejects shifted values 256, 265, 266 and anything from 269 up. Because Cod
                    // grows, a long text can fail late: 'w' (119) at the fifty-first position has
                    // Cod 150, so 269 throws.
                    if (Num == 256 || Num == 265 || Num == 266 || (Num >= 269)){
                        throw new Exception("Caracter inválido, logo texto inválido."); 
                    }
                    // Caso o numero seja entra no intervalo de numeros a baixo
                    if (!(Num < 160 || Num == 257 || Num == 258 || Num == 260 || Num == 262 || Num == 263 || Num == 264 || Num == 259 || Num == 261 || Num == 268) || Num == 141 || Num == 143 || Num == 144 || Num == 157 || Num == 160) 
                    {
                        // Reached for shifted values 160 to 255, for 267, and for 141, 143, 144
                        // and 157. Each is stored as the shifted character itself, which the
                        // decrypt branch reverses by subtracting Cod.
                        Temp += (char)Num;
                    } 
                    else 
                    {
                        // Shifted values 133 to 159 (except 141, 143, 144 and 157) and 259, 261
                        // and 268 go to the switch. All other values, including shifted values
                        // below 133 and 257, 258, 260 and 262 to 264, fall to the else branch and
                        // keep the original character.
                        if (((Num >= 133 && Num < 160) || Num == 259 || Num == 261 || Num == 268) && !(Num == 141 || Num == 143 || Num == 144 || Num == 157 || Num == 265 || Num == 266))
                        {
                            // Each case appends a fixed code point in place of the shifted value.
                            // The decrypt branch has matching cases that subtract Cod again.
                            switch (Num)
                            {
                                case 257:
                                    {
                                        Temp += Char.ConvertFromUtf32(01);
                                        break;
                                    }
                                case 258:
                                    {
                                        Temp += Char.ConvertFromUtf32(02);
                                        break;
                                    }
                                case 260:
                                    {
                                        Temp += Char.ConvertFromUtf32(04);
                                        break;
                                    }
                                case 262:
                                    {
                                        Temp += Char.ConvertFromUtf32(06);
                                        break;
                                    }
                                case 263:
                                    {
                                        Temp += Char.ConvertFromUtf32(07);
                                        break;
                                    }
                                case 264:
                                    {
                                        Temp += Char.ConvertFromUtf32(08);
                                        break;
                                    }
                                case 267:
                                    {
                                        Temp += Char.ConvertFromUtf32(11);
                                        break;
                                    }
                                    case 259:
                                    {
                                        Temp += Char.ConvertFromUtf32(03);
                                        break;
                                    }
                                case 261:
                                    {
                                        Temp += Char.ConvertFromUtf32(05);
                                        break;
                                    }
                                    case 268:
                                    {
                                        Temp += Char.ConvertFromUtf32(12);
                                        break;
                                    }
                                // Shifted values from 133 upward map to the higher code points
                                // listed in these cases; the decrypt switch recognises those code
                                // points because they are at least 338 or match its listed values.
                                case 133:
                                    {
                                        Temp += Char.ConvertFromUtf32(8230);
                                        break;
                                    }
                                case 134:
                                    {
                                        Temp += Char.ConvertFromUtf32(8224);
                                        break;
                                    }
                                case 135:
                                    {
                                        Temp += Char.ConvertFromUtf32(8225);
                                        break;
                                    }
                                case 136:
                                    {
                                        Temp += Char.ConvertFromUtf32(710);
                                        break;
                                    }
                                case 137:
                                    {
                                        Temp += Char.ConvertFromUtf32(8240);
                                        break;
                                    }
                                case 138:
                                    {
                                        Temp += Char.ConvertFromUtf32(352);
                                        break;
                                    }
                                case 139:
                                    {
                                        Temp += Char.ConvertFromUtf32(8249);
                                        break;
                                    }
                                case 140:
                                    {
                                        Temp += Char.ConvertFromUtf32(338);
                                        break;
                                    }
                                case 142:
                                    {
                                        Temp += Char.ConvertFromUtf32(381);
                                        break;
                                    }
                                case 145:
                                    {
                                        Temp += Char.ConvertFromUtf32(8216);
                                        break;
                                    }
                                case 146:
                                    {
                                        Temp += Char.ConvertFromUtf32(8217);
                                        break;
                                    }
                                case 147:
                                    {
                                        Temp += Char.ConvertFromUtf32(8220);
                                        break;
                                    }
                                case 148:
                                    {
                                        Temp += Char.ConvertFromUtf32(8221);
                                        break;
                                    }
                                case 149:
                                    {
                                        Temp += Char.ConvertFromUtf32(8226);
                                        break;
                                    }
                                case 150:
                                    {
                                        Temp += Char.ConvertFromUtf32(8211);
                                        break;
                                    }
                                case 151:
                                    {
                                        Temp += Char.ConvertFromUtf32(8212);
                                        break;
                                    }
                                case 152:
                                    {
                                        Temp += Char.ConvertFromUtf32(732);
                                        break;
                                    }
                                case 153:
                                    {
                                        Temp += Char.ConvertFromUtf32(8482);
                                        break;
                                    }
                                case 154:
                                    {
                                        Temp += Char.ConvertFromUtf32(353);
                                        break;
                                    }
                                case 155:
                                    {
                                        Temp += Char.ConvertFromUtf32(8250);
                                        break;
                                    }
                                case 156:
                                    {
                                        Temp += Char.ConvertFromUtf32(339);
                                        break;
                                    }
                                case 158:
                                    {
                                        Temp += Char.ConvertFromUtf32(382);
                                        break;
                                    }
                                case 159:
                                    {
                                        Temp += Char.ConvertFromUtf32(376);
                                        break;
                                    }
                                // A value with no case adds nothing, so that input character is
                                // dropped from the output.
                                default:
                                    {
                                        break;
                                    }
                            }
                        } 
                        else 
                        {
                            // Example: a space (32) at the first position with Cod 100 gives 132,
                            // below 133, so the space is kept as it is. Decrypting then also keeps
                            // it, because 32 matches no decrypt range.
                            Temp += ((char)Texto[I]);
                        }
                    }
                } 
                else 
                {
                    // Decrypting rejects NUL, tab, line feed and carriage return, so an encrypted
                    // value that picked up line breaks throws here.
                    if (Texto[I] == 0 || Texto[I] == 9 || Texto[I] == 10 || Texto[I] == 13) 
                    {
                        throw new Exception("Caracter inválido, logo texto inválido.");
                    }
                    // Caso o Caracter entre no intervelo ou recebe um desses codigos de numero abaixo, sendo "desencriptado"
                    if ((Texto[I] >= 160 && Texto[I] < 338) || (Texto[I] == 141 || Texto[I] == 143 || Texto[I] == 144 || Texto[I] == 157 || Texto[I] == 160))
                    {
                        // Reverses the plain shift: 165 at the first position with Cod 100 gives
                        // 65, 'A'.
                        int Num = Texto[I] - Cod;
                        Temp += (Char)Num;
                    }
                    else 
                    {
                        // Code points from 338 up and the control values 1 to 8, 11 and 12 go
                        // through the switch; other values below 160 are copied unchanged.
                        if (Texto[I] >= 338 || Texto[I] == 01 || Texto[I] == 02 || Texto[I] == 04 || Texto[I] == 06 || Texto[I] == 07 || Texto[I] == 08 || Texto[I] == 11 || Texto[I] == 03 || Texto[I] == 05 || Texto[I] == 12) 
                        {
                            // Control values map back as (256 + value) minus Cod; for example, 3
                            // at Cod 100 gives 159. Char.ConvertFromUtf32 throws when the result
                            // is negative, which happens once Cod exceeds the case constant.
                            switch ((int)Texto[I]){
                                case 01:
                                    {
                                        Temp += Char.ConvertFromUtf32(257 - Cod);
                                        break;
                                    }
                                case 02:
                                    {
                                        Temp += Char.ConvertFromUtf32(258 - Cod);
                                        break;
                                    }
                                case 04:
                                    {
                                        Temp += Char.ConvertFromUtf32(260 - Cod);
                                        break;
                                    }
                                case 06:
                                    {
                                        Temp += Char.ConvertFromUtf32(262 - Cod);
                                        break;
                                    }
                                case 07:
                                    {
                                        Temp += Char.ConvertFromUtf32(263 - Cod);
                                        break;
                                    }
                                case 08:
                                    {
                                        Temp += Char.ConvertFromUtf32(264 - Cod);
                                        break;
                                    }
                                case 11:
                                    {
                                        Temp += Char.ConvertFromUtf32(267 - Cod);
                                        break;
                                    }
                                    case 03:
                                    {
                                        Temp += Char.ConvertFromUtf32(259 - Cod);
                                        break;
                                    }
                                case 05:
                                    {
                                        Temp += Char.ConvertFromUtf32(261 - Cod);
                                        break;
                                    }
                                    case 12:
                                    {
                                        Temp += Char.ConvertFromUtf32(268 - Cod);
                                        break;
                                    }
                                // High code points map back to a base value between 133 and 159
                                // and then subtract Cod.
                                case 710:
                                    {
                                        Temp += Char.ConvertFromUtf32(136 - Cod);
                                        break;
                                    }
                                case 8230:
                                    {
                                        Temp += Char.ConvertFromUtf32(133 - Cod);
                                        break;
                                    }
                                case 8224:
                                    {
                                        Temp += Char.ConvertFromUtf32(134 - Cod);
                                        break;
                                    }
                                case 8225:
                                    {
                                        Temp += Char.ConvertFromUtf32(135 - Cod);
                                        break;
                                    }
                                case 352:
                                    {
                                        Temp += Char.ConvertFromUtf32(138 - Cod);
                                        break;
                                    }
                                case 8240:
                                    {
                                        Temp += Char.ConvertFromUtf32(137 - Cod);
                                        break;
                                    }
                                case 338:
                                    {
                                        Temp += Char.ConvertFromUtf32(140 - Cod);
                                        break;
                                    }
                                case 8249:
                                    {
                                        Temp += Char.ConvertFromUtf32(139 - Cod);
                                        break;
                                    }
                                case 381:
                                    {
                                        Temp += Char.ConvertFromUtf32(142 - Cod);
                                        break;
                                    }
                                case 8256:
                                    {
                                        Temp += Char.ConvertFromUtf32(143 - Cod);
                                        break;
                                    }
                                case 8257:
                                    {
                                        Temp += Char.ConvertFromUtf32(144 - Cod);
                                        break;
                                    }
                                case 8258:
                                    {
                                        Temp += Char.ConvertFromUtf32(145 - Cod);
                                        break;
                                    }
                                case 8259:
                                    {
                                        Temp += Char.ConvertFromUtf32(146 - Cod);
                                        break;
                                    }
                                case 8260:
                                    {
                                        Temp += Char.ConvertFromUtf32(147 - Cod);
                                        break;
                                    }
                                 
                                case 8221:
                                    {
                                        Temp += Char.ConvertFromUtf32(148 - Cod);
                                        break;
                                    }
                                case 8226:
                                    {
                                        Temp += Char.ConvertFromUtf32(149 - Cod);
                                        break;
                                    }
                                case 8211:
                                    {
                                        Temp += Char.ConvertFromUtf32(150 - Cod);
                                        break;
                                    }
                                case 8212:
                                    {
                                        Temp += Char.ConvertFromUtf32(151 - Cod);
                                        break;
                                    }
                                case 732:
                                    {
                                        Temp += Char.ConvertFromUtf32(152 - Cod);
                                        break;
                                    }
                                case 8482:
                                    {
                                        Temp += Char.ConvertFromUtf32(153 - Cod);
                                        break;
                                    }
                                case 353:
                                    {
                                        Temp += Char.ConvertFromUtf32(154 - Cod);
                                        break;
                                    }
                                case 8250:
                                    {
                                        Temp += Char.ConvertFromUtf32(155 - Cod);
                                        break;
                                    }
                                case 339:
                                    {
                                        Temp += Char.ConvertFromUtf32(156 - Cod);
                                        break;
                                    }
                                case 382:
                                    {
                                        Temp += Char.ConvertFromUtf32(158 - Cod);
                                        break;
                                    }
                                case 376:
                                    {
                                        Temp += Char.ConvertFromUtf32(159 - Cod);
                                        break;
                                    }
                                case 8216:
                                    {
                                        Temp += Char.ConvertFromUtf32(145 - Cod);
                                        break;
                                    }
                                case 8217:
                                    {
                                        Temp += Char.ConvertFromUtf32(146 - Cod);
                                        break;
                                    }
                                case 8220:
                                    {
                                        Temp += Char.ConvertFromUtf32(147 - Cod);
                                        break;
                                    }
                                // Any other code point from 338 up adds nothing, so that character
                                // is dropped on decryption.
                                default:
                                    {
                                        break;
                                    }
                            }
                        } 
                        else 
                        {
                            // Values below 160 outside the listed control codes, and other values
                            // that match no range, are copied unchanged, as the encrypt side left
                            // them.
                            Temp += ((char)Texto[I]);
                        }
                    }
                }
            }
            // The result can be shorter than the input when switch defaults dropped characters.
            return Temp;
        }

        /// <summary>
        /// Doubles every backslash so the text can sit inside a JavaScript string literal. For
        /// example, a path with one backslash between "C:" and "a" comes out with two. A null texto
        /// throws on Length.
        /// </summary>
        public static string TrataContraBarraParaJavaScript(string texto)
        {
            int achei;
            string resultado = "";

            for (int i = 0; i < texto.Length; i++)
            {
                achei = (int)texto[i];

                // Code 92 is the backslash; every other character is appended as it is.
                if (achei != 92)
                {
                    resultado = resultado + texto.Substring(i, 1);
                }
                else
                {
                    resultado = resultado + "\\\\";
                }
            }

            return resultado;
        }

        /// <summary>
        /// Replaces each backslash with a forward slash and leaves all other characters, so
        /// "pasta\arq" becomes "pasta/arq". A null texto throws on Length.
        /// </summary>
        public static string MudarContraBarraParaBarra(string texto) 
        {
            int achei;
            string resultado = "";
            for (int i = 0; i < texto.Length; i++)
            {
                achei = (int)texto[i];
                if (achei != 92)
                {
                    resultado = resultado + texto.Substring(i, 1);
                }
                else
                {
                    resultado = resultado + "/";
                }
            }

            return resultado;
        }

        // método que formata os campos do winbonus
        public static void limparCampos(Control controle)
        {
            // Only the direct children of controle are visited; controls nested inside panels or
            // other containers keep their values.
            foreach (Control c in controle.Controls)
            {
                
                // The checks are independent ifs, so a control that matches several types is
                // handled by each matching branch.
                if (c is TextBox)
                    ((TextBox)c).Text = string.Empty;

                if (c is DropDownList)
                    ((DropDownList)c).ClearSelection();

                if (c is ListBox)
                    ((ListBox)c).ClearSelection();

                // RadioButton derives from CheckBox, so single radio buttons are also unchecked
                // here.
                if (c is CheckBox)
                    ((CheckBox)c).Checked = false;

                if (c is RadioButtonList)
                    ((RadioButtonList)c).ClearSelection();

                if (c is CheckBoxList)
                    ((CheckBoxList)c).ClearSelection();                 
            }
        }

        /// <summary>
        /// Chooses the largest unit that fits and rounds up. Values below 1024, including zero and
        /// negatives, stay in bytes.
        /// </summary>
        public static string FormatarTamanhoAraquivo(long tamanho)
        {
            string suffix = " bytes";

            long temp = tamanho;

            if (temp >= 1073741824)
            {
                suffix = " GB";
                // Adding the divisor minus one before the integer division rounds up: 1073741825
                // bytes becomes 2 GB.
                temp = (temp + 1073741823) / 1073741824;
            }
            else if (temp >= 1048576)
            {
                suffix = " MB";
                // Example: 1572864 bytes (1.5 MB) becomes (1572864 + 1048575) / 1048576 = 2 MB.
                temp = (temp + 1048575) / 1048576;
            }
            else if (temp >= 1024)
            {
                suffix = " KB";
                // Example: 1025 becomes (1025 + 1023) / 1024 = 2 KB, while 1048575 still reports
                // 1024 KB because it stays below the MB threshold.
                temp = (temp + 1023) / 1024;
            }
            return temp.ToString() + suffix;
        }

        /** Método que checa o número de conexões.
         *  Já foi criado para usar especificamente com BDE mais ADO | NET.
         *  Então quem usar BDE precisa configurar ApplicationName no BDE também para rodar esse método.
         * */ 
        public Boolean Checa_Conexoes(String DBFileName, int conexoes_permitidas)
        {
            // A separate connection built from the same connection string leaves the instance conn
            // untouched. It is opened before the try, so an open failure propagates and the
            // finally block does not run.
            SqlConnection conn1 = new SqlConnection(this.conn.ConnectionString);

            // Counts sessions that pass the filter. The method returns true only while the count
            // is below conexoes_permitidas: 5 allowed with 4 counted gives true, and 5 counted
            // gives false.
            Int32 num_con = 0;

          
          
            conn1.Open();  
            try
            {
                try
                {
                    // sp_who2 is the SQL Server system procedure that lists one row per session,
                    // with dbname, hostname and ProgramName columns. The command goes into the
                    // instance field cmd, which the finally block disposes.
                    cmd = new SqlCommand("sp_who2",conn1);
                    SqlDataReader dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        /**
                         Regras de contagem de conexões / bloqueios:
                         - Conexões locais BDE
                         - JalleVio
                         - Sistemas que usam a Lib F# e conectam diretamente com Sql Server
                         * */
                        if ((dr["dbname"].ToString().ToUpper() == DBFileName) &&
                           ((dr["hostname"].ToString().Trim() != "") &&
                            (dr["ProgramName"].ToString().Trim() != "WINBONUS_BDE") && (dr["ProgramName"].ToString().Trim()!=".Net SqlClient Data Provider")) &&
                            (!dr["ProgramName"].ToString().Trim().Contains(Meldarel.Lib.Constantes.CWB.PREFIXO_APPLICATIONNAME_WINBONUS_CONEXAO_BDE) || !dr["ProgramName"].ToString().Trim().Contains(Meldarel.Lib.Constantes.CWB.SUFIXO_APPLICATIONNAME_WINBONUS_CONEXAO_BDE)) &&
                            (!dr["ProgramName"].ToString().Trim().Contains("_" + Cript(Meldarel.Lib.Constantes.CWB.strWINBONUS_LOGIN_ADMIN,false,100) + "_") && dr["ProgramName"].ToString().Trim()!= Meldarel.Lib.Constantes.CWB.APPLICATIONNAME_JALLEVIO))
                            {
                                // A session counts when its database name in upper case equals
                                // DBFileName (so the caller must pass it upper case), its hostname
                                // is not blank, and its program name is none of the following: the
                                // two fixed names, a name containing both the prefix and the
                                // suffix constants, a name containing the decrypted admin login
                                // wrapped in underscores, or the APPLICATIONNAME_JALLEVIO
                                // constant. ".Net SqlClient Data Provider" is the default
                                // SqlClient program name.
                                num_con++;
                            }
                    }
                    // Any error while reading is swallowed by the empty catch, so the count
                    // reached before the error is what gets compared.
                    dr.Close();
                    dr.Dispose();
                }
                catch
                {
                }
            }
            finally
            {
                // Closes and disposes the extra connection on every path after it opened.
                cmd.Dispose();
                conn1.Close();
                conn1.Dispose();
            }
            
            // Confere valor configurado para as conexoes
            return (conexoes_permitidas > num_con);
        }

		//Geração de Mala - 2014-04-29
		//Criação do cabeçalho do arquivo com os respectivos nomes de campos para posterior criação da mala
		public void Gera_Cabec_MalaAniv(Boolean Gera_Exemplo, String Path_Aplicacao_Winbonus) 
		{
			// Holds the lines to write: the header and, when requested, one example row.
			ArrayList fileLines = new ArrayList();

			try 
			{
				// The header fields are separated by semicolons and not quoted; the example row
				// quotes each value.
				String str2 = "Nome;Contato;Status (A, I ou P);Física ou Jurídica (F ou J);Corretor;" +
										"Dia / Mês Aniversário (mm/dd);Sexo;Endereço;Bairro;CEP;Cidade;" +
                                        "UF;Correio Eletrônico";

				// Nothing is written when Gera_Exemplo is false, and any existing file is left in
				// place.
				if (Gera_Exemplo) 
				{
					fileLines.Add(str2);
					// The date column uses the current day and month, so the example changes every
					// day.
					fileLines.Add("\"JOSÉ EXEMPLO DA SILVA\";\"MARIA EXEMPLO CONTATO\";\"I\";\"F\";" +
											  "\"CORRETOR EXEMPLO\";\"" + System.DateTime.Now.ToString("dd/MM") + "\";" +
											  "\"Masculino\";\"RUA A EXEMPLO\";\"BAIRRO EXEMPLO\";\"00000-000\";" +
											  "\"CIDADE EXEMPLO\";\"EX\";\"emailexemplo@exemplo.com.br\"");

					// The target path is the plain concatenation of the folder argument and the
					// file-name constant, so any separator must come from one of them. Deleting
					// first makes the append-mode writer below start a fresh file.
					if (File.Exists(Path_Aplicacao_Winbonus + Meldarel.Lib.Constantes.CWB.ARQ_MALA_EMAIL_ANIV))
						File.Delete(Path_Aplicacao_Winbonus + Meldarel.Lib.Constantes.CWB.ARQ_MALA_EMAIL_ANIV);

					// Opened in append mode, but on a file deleted just above, so only these lines
					// end up in it. StreamWriter writes UTF-8 when no encoding is given.
					StreamWriter objStreamWriter = new StreamWriter((Path_Aplicacao_Winbonus + Meldarel.Lib.Constantes.CWB.ARQ_MALA_EMAIL_ANIV), true);
					foreach (string line in fileLines)
						objStreamWriter.WriteLine(line);

					// Close flushes the lines to disk; an exception while writing skips it and
					// leaves the file handle to the finalizer.
					objStreamWriter.Close();
					objStreamWriter.Dispose();
				}
			}
			finally 
			{
				// Only drops the local reference; there is no other cleanup.
				fileLines = null;
			}    
		}

		//Geração de Mala - 2014-04-29
		//Criação do cabeçalho do arquivo com os respectivos nomes de campos para posterior criação da mala
		public void Gera_Cabec_MalaRenov(Boolean Gera_Exemplo, String Path_Aplicacao_Winbonus) 
		{
			// Same layout as the birthday file, with renewal columns.
			ArrayList fileLines = new ArrayList();

			try 
			{
				// The header has 21 fields, matching the 21 quoted values of the example row.
				String str1 = "Proposta WB;Núm. Documento;Ramo;Seguradora;Corretor;" +
										 "Vigência (Início);Vigência (Término);Prêmio Total;" +
										 "Número de Parcelas;Forma de Pagamento;Produtor_Renovador;" +
										 "Produtores;Nome;Contato;Endereço; Bairro;" +
										 "Cidade;UF;CEP;Correio_Eletrônico;Objeto_Seguro";

				// Nothing is written when Gera_Exemplo is false.
				if (Gera_Exemplo) 
				{
					fileLines.Add(str1);
					// The start of the validity period is 365 days before today and the end is
					// today, both as dd/MM/yyyy. The premium uses a comma as the decimal
					// separator.
					fileLines.Add("\"PROPOSTA WB EXEMPLO\";\"APOLICE EXEMPLO\";\"RAMO EXEMPLO\";\"SEGURADORA EXEMPLO\";" +
											  "\"CORRETOR EXEMPLO\";\"" + System.DateTime.Now.AddDays(-365).ToString("dd/MM/yyyy") + "\";" +
											  "\"" + System.DateTime.Now.ToString("dd/MM/yyyy") + "\";\"1129,53\";\"10\";\"FORMA PAGAMENTO EXEMPLO\";" +
											  "\"PRODUTOR RENOVADOR EXEMPLO\";\"PRODUTOR EXEMPLO\";\"JOSÉ EXEMPLO DE SOUZA\";" +
											  "\"JOÃO EXEMPLO CONTATO\";\"RUA B EXEMPLO, 000 CASA A\";\"BAIRRO EXEMPLO\";" +
											  "\"CIDADE EXEMPLO\";\"EX\";\"00000-000\";\"emailexemplo@exemplo.com.br\";\"OBJETO SEGURO EXEMPLO\"");

					// Same delete-then-write sequence as the birthday file, on the
					// ARQ_MALA_EMAIL_RENOV name.
					if (File.Exists(Path_Aplicacao_Winbonus + Meldarel.Lib.Constantes.CWB.ARQ_MALA_EMAIL_RENOV))
						File.Delete(Path_Aplicacao_Winbonus + Meldarel.Lib.Constantes.CWB.ARQ_MALA_EMAIL_RENOV);

					// Append mode on a freshly deleted file, so the result holds just these two
					// lines.
					StreamWriter objStreamWriter = new StreamWriter((Path_Aplicacao_Winbonus + Meldarel.Lib.Constantes.CWB.ARQ_MALA_EMAIL_RENOV), true);
					foreach (string line in fileLines)
						objStreamWriter.WriteLine(line);

					objStreamWriter.Close();
					objStreamWriter.Dispose();
				}
			}
			finally 
			{
				fileLines = null;
			}    
		}

        /// <summary>
        /// Altera o formato regional para o escolhido 
        /// e atribui esta alteração a thread atual. 
        /// Basicamente serve para definir o tipo de números, se terá ponto ou vírgula
        /// separando a parte decimal. Serve para as datas, se a barra (/) será entendido
        /// como formato de data entre outros parâmetros regionais.
        /// </summary>
        /// <param name="dateFormat">Formato de datas</param>
        /// <param name="decimalSeparator">Separado entre a parte decimal</param>
        /// <param name="dateSeparator">Separador de data (dia,mes,ano). Separa os campos da data. Por exemplo, dia/mes/ano, a barra é o separador.</param>
        /// <param name="numberGroupSepartor">Entre a certa quantidade de digitos, qual será utilizado como separador de grupos. Por exemplo,
        /// pode ser utilizado o ponto a cada 3 dígitos. 100.000.000,00</param>
        public static void alterarConfguracoesRegionais(string dateFormat = "dd/MM/yyyy", string decimalSeparator = ",", string dateSeparator = "/", string numberGroupSepartor = ".")
        {

            // Saves a copy of the culture as it is before the change, in a static field that all
            // threads share. A second call before restaurarConfiguracoesRegionais overwrites the
            // saved copy with the already changed culture.
            oldConfigRegional = (CultureInfo)CultureInfo.CurrentCulture.Clone();

            // CurrentCulture can be read-only; Clone returns a writable copy, so the properties
            // below can be set without throwing.
            CultureInfo currentCulture = (CultureInfo)CultureInfo.CurrentCulture.Clone();

            // Date separator and short date pattern both change, so with the defaults a date
            // prints as 31/12/2024.
            currentCulture.DateTimeFormat.DateSeparator = dateSeparator;

            /* Change the date pattern */
            currentCulture.DateTimeFormat.ShortDatePattern = dateFormat;

            /* Change the decimal separator */
            currentCulture.NumberFormat.NumberDecimalSeparator = decimalSeparator;

            /* Change separador para cada 3 digitos. */
            currentCulture.NumberFormat.NumberGroupSeparator = numberGroupSepartor;

            // Affects only the calling thread; other threads keep their own culture.
            Thread.CurrentThread.CurrentCulture = currentCulture;

        }

        public static void restaurarConfiguracoesRegionais()
        {
            // Restores whatever alterarConfguracoesRegionais saved last, even when another thread
            // saved it.
            Thread.CurrentThread.CurrentCulture = oldConfigRegional;
        }

        //Dados da Cobertura
        //Faz todas as checagens, deve-se verificar novamente a
        //existência do código de cobertura, já que esta função
        //também será chamada pelo editor de cargas RESSEG, e
        //possivelmente pelos editores de propostas CAS
        public Boolean Checa_Coberturas_Padrao(int cobert, string sub_ramo, int ramo, int cob_seq, int ramoaux, SqlConnection conn, SqlTransaction transacao)
        {
            // Checks that the coverage code exists in coberturas, then makes sure the pair of
            // coverage and ramo exists in ramos_coberturas. Returns true unless that check returns
            // false, and throws when the coverage is missing or the query fails.
            try
            {
                //Codigo - Verifica se existe essa cobertura na tabela de inicio !!!
                this.cmdConsultaCampos = new SqlCommand("Select cob_sequencial from coberturas where cob_sequencial = '" + cobert + "'", conn);

                using (this.cmdConsultaCampos) 
                {
                    // Opens the connection only when it is closed, so a caller that already opened
                    // it, possibly with a transaction, keeps that state until the end of the
                    // method.
                    if (conn.State == System.Data.ConnectionState.Closed)
                        conn.Open();

                    this.cmdConsultaCampos.CommandTimeout = Meldarel.Lib.Constantes.CWB.TIMEOUT_SQLCOMMAND;
                    // The command must enlist in the caller's transaction; a command on a
                    // connection with a pending transaction throws when Transaction is not set.
                    this.cmdConsultaCampos.Transaction = transacao;

                    // The return value of Read is not checked. With no row, reading the column
                    // throws, and the catch reports the coverage as not registered.
                    this.drConsultaCampos = this.cmdConsultaCampos.ExecuteReader();
                    this.drConsultaCampos.Read();

                    //Posição 0 - Código Cobertura
                    if (((int)this.drConsultaCampos["cob_sequencial"] != (int)cobert))
                        //Levanta Excessão
                        throw new System.Exception("Cobertura "+ cobert.ToString()+ " não cadastrada !");
                    //Fecha o Datareader
                    this.drConsultaCampos.Close();
                }
            }
            catch
            {
                // Every failure in the check, including timeouts and connection errors, surfaces
                // with this same message.
                throw new System.Exception("Cobertura " + cobert.ToString() + " não cadastrada !");
            }

            // A new instance is used, so its cmdConsultaCampos and drConsultaCampos fields are
            // separate from this instance's fields.
            cTelveTro cFuncoes = new cTelveTro();
            // The out arguments overwrite cob_seq and ramoaux, so the values passed into this
            // method are replaced before they are read.
            if (!cFuncoes.Checa_Insere_Ramo_Cobertura(cobert, sub_ramo, ramo, out cob_seq, out ramoaux,conn,transacao))
                return false;

            // Closes conn whenever it is open, including when the caller opened it, so a caller
            // that keeps working with conn must reopen it.
            if (conn.State == System.Data.ConnectionState.Open)
                conn.Close();

            // Reached only after the coverage check passed and the link check returned true.
            return true;
        }

        /// <summary>
        /// Walks the text counting consecutive backslashes and drops every second one in a run. One
        /// backslash stays one, two become one, three become two and four become two. A null texto
        /// throws on Length.
        /// </summary>
        public static string Muda2ContraBarrasParaSomente1(string texto)
        {
            int achei;
            string resultado = "";
            int barras = 0;
            for (int i = 0; i < texto.Length; i++)
            {
                achei = (int)texto[i];
                // Code 92 is the backslash; any other character ends the run and resets the count.
                if (achei == 92)
                {
                    barras++;
                }
                else
                {
                    barras = 0;
                }

                // The first backslash of a pair is kept along with every other character.
                if (barras < 2)
                {
                    resultado = resultado + texto.Substring(i, 1);
                }
                else
                {
                    // The dropped backslash resets the count, so the next backslash starts a new
                    // pair.
                    barras = 0;
                }
            }

            return resultado;
        }

        /// <summary>
        /// Looks up the coverage and ramo pair and inserts it with default flags when it is
        /// missing. The command runs on the given connection and transaction without opening the
        /// connection, so conn must already be open. Returns true on every path that does not
        /// throw.
        /// </summary>
        public bool Checa_Insere_Ramo_Cobertura(int cobert, string sub_ramo, int ramo, out int cob_seq, out int ramoaux, SqlConnection conn, SqlTransaction transacao)
        {
            // Out parameters must be assigned; they stay 0 when no row is found.
            cob_seq = 0;
            ramoaux = 0;

            // Both numbers are written into the SQL text as integers.
            this.cmdConsultaCampos = new SqlCommand("select cob_sequencial, ramo from ramos_coberturas where cob_sequencial = " + cobert + " and ramo = " + ramo, conn);

            using (this.cmdConsultaCampos)
            {
                this.cmdConsultaCampos.Transaction = transacao;
                this.drConsultaCampos = cmdConsultaCampos.ExecuteReader();

                // Only the first matching row is read.
                if (this.drConsultaCampos.HasRows)
                {
                    this.drConsultaCampos.Read();
                    cob_seq = (int)drConsultaCampos["cob_sequencial"];
                    ramoaux = (int)drConsultaCampos["ramo"];
                }
                this.drConsultaCampos.Close();
            }

            // With no row both outputs are 0, so the insert runs for any non-zero cobert and ramo.
            // For example, cobert 12 and ramo 5 with no row give 0 ≠ 12 and 0 ≠ 5, so the pair is
            // inserted. When a row is found both values match and nothing is inserted.
            if ((cob_seq != cobert) && (ramoaux != ramo))
            {
                try
                {
                    //Código - Insere na Tabela de Ramoscoberturas - Como todas as modalidades do Ramo receberão essa mesma Cobertura criada
                    this.cmdInsereCampos = new SqlCommand("insert into ramos_coberturas(cob_sequencial, ramo, sub_ramo, ramcob_default, ramcob_beneficiario, ramcob_permite_bonus) values (@cob_sequencial, @ramo, @sub_ramo, @ramcob_default, @ramcob_beneficiario, @ramcob_permite_bonus)", conn);

                    using (this.cmdInsereCampos)
                    {
                        this.cmdInsereCampos.Transaction = transacao;
                        // The insert, unlike the lookup, binds its values as parameters.
                        this.cmdInsereCampos.Parameters.AddWithValue("@cob_sequencial", cobert);
                        this.cmdInsereCampos.Parameters.AddWithValue("@ramo", ramo);
                        this.cmdInsereCampos.Parameters.AddWithValue("@sub_ramo", sub_ramo);
                        // New links get the fixed flags "N", "A" and "S" in ramcob_default,
                        // ramcob_beneficiario and ramcob_permite_bonus.
                        this.cmdInsereCampos.Parameters.AddWithValue("@ramcob_default", "N");
                        this.cmdInsereCampos.Parameters.AddWithValue("@ramcob_beneficiario", "A");
                        this.cmdInsereCampos.Parameters.AddWithValue("@ramcob_permite_bonus", "S");
                        this.cmdInsereCampos.ExecuteNonQuery();
                        this.cmdInsereCampos.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    // The new message carries a literal backslash followed by "n", not a line
                    // break, in front of the original message.
                    throw new Exception("Inserindo Cobertura x Ramo \\n" + ex.Message);
                }
            }

            // Also returned when no insert was needed.
            return true;
        }

        /// <summary>
        /// Returns whether the address matches the pattern below. A null email makes IsMatch throw,
        /// and the exception is rethrown as a plain Exception with the same message.
        /// </summary>
        public static bool validarEmail(string email)
        {
            try
            {
                const string MatchEmailPattern =
                    @"^([\w\-]+\.)*[\w\-]+@([\w\- ]+\.)+([\w\-]{2,3})$";

                var rEMail = new Regex(MatchEmailPattern);
                // A new Regex is built on every call.
                if (!rEMail.IsMatch(email))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                
                // Rethrowing as Exception replaces the original exception type; callers only see
                // the message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Reads the first row of controles and returns the SMTP settings through the out
        /// parameters, with the stored password decrypted. When ehCloudMELDAREL is true both the
        /// DBA e-mail and the SMTP login must be filled; otherwise only the login must be. Every
        /// failure is rethrown with a prefixed message.
        /// </summary>
        public static void getConfiguracoesEmailControles(string connectionString, out string emailDBA, out string host_smtp, out string login_smtp, out string senha_smtp, out string porta_smtp, out string empresa, bool ehCloudMELDAREL = false)
        {
            try
            {
                // The connection is built from the given string rather than from the instance
                // conn, which is why the method can be static.
                SqlConnection conectarWB = new SqlConnection(connectionString);
                conectarWB.Open();
                try
                {
                    // Only the first row of controles is used.
                    SqlCommand cmd = new SqlCommand("select e_mail_dba, host_smtp, login_smtp, senha_smtp, porta_smtp, fantasia from controles", conectarWB);
                    cmd.CommandTimeout = Meldarel.Lib.Constantes.CWB.TIMEOUT_SQLCOMMAND;

                    SqlDataReader dr = cmd.ExecuteReader();
                    try
                    {
                        if (dr.HasRows)
                        {
                            dr.Read();

                            // DBNull.ToString returns an empty string, so missing columns become
                            // "" and the checks below treat them as unset.
                            emailDBA = dr["e_mail_dba"].ToString();                            
                            host_smtp = dr["host_smtp"].ToString();
                            login_smtp = dr["login_smtp"].ToString();
                            // The password is stored encrypted with Cript at Cod 100 and decrypted
                            // here. Decryption can throw on characters it rejects, which reaches
                            // the caller through the outer catch.
                            senha_smtp = Cript(dr["senha_smtp"].ToString(), false, 100);
                            porta_smtp = dr["porta_smtp"].ToString();
                            empresa = dr["fantasia"].ToString();

                            // Example: a cloud call with an empty e_mail_dba throws even when
                            // login_smtp is set; a non-cloud call with the same row passes.
                            if ((ehCloudMELDAREL && (emailDBA.Equals("") || login_smtp.Equals(""))) || (!ehCloudMELDAREL && login_smtp.Equals("")))
                            {
                                if (ehCloudMELDAREL)
                                    throw new Exception("Configurações de Internet não cadastradas ou incompletas (campos login smtp e/ou e-mail dba).");
                                else
                                    throw new Exception("Configurações do servidor smtp (Internet) incompletas ou não cadastradas.");
                            }
                        }
                        else
                            throw new Exception("Não existem dados na tabela controles.");
                    }
                    finally
                    {
                        // The reader and command are released whether the checks pass or throw.
                        dr.Close();
                        dr.Dispose();
                        cmd.Dispose();
                    }
                }
                finally
                {
                    // The connection is closed even when a check threw.
                    conectarWB.Close();
                    conectarWB.Dispose();
                }
            }
            catch (Exception ex)
            {
                
                // The original message is appended after a line break, so nested messages come out
                // like "Não foi possível consultar… Erro: Não existem dados na tabela controles."
                throw new Exception("Não foi possível consultar as configurações do servidor smtp.\nErro: "+ex.Message);
            }
        }

        /// <summary>
        /// Treats a successful DNS resolution of a public host name as being online.
        /// </summary>
        public static bool IsConnectedToInternet() // verificar conexão com a internet
        {
            try
            {
                // Only the resolution matters; the returned entry is discarded.
                System.Net.Dns.GetHostEntry("www.google.com");
            }
            catch (SocketException)
            {

                // Only SocketException means offline; any other exception propagates to the
                // caller.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends one ICMP echo with the default timeout and reports true only on IPStatus.Success.
        /// </summary>
        public static bool ping(string servidor) // verificar se o servidor é acessível a partir do micro
        {
            // The Ping instance is not disposed here.
            System.Net.NetworkInformation.Ping p = new Ping();
            PingReply r;
            try
            {
                // Send accepts a host name or an IP address; a name that cannot be resolved throws
                // and is handled below.
                r = p.Send(servidor);
                if (r.Status == IPStatus.Success)
                {

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                // Any exception, including an invalid or null server name, is reported as
                // unreachable.
                return false;
            }


        }
	}
}
