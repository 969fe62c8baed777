/*
 * Loads branch rows from the filiais table into an instance and answers count and existence
 * questions about branches. One constructor builds an in-memory branch from its id, code and name.
 * The other stores a connection string for the query methods, each of which opens and closes its
 * own connection. The loading methods fill _codigo_interno, _codigo and _descricao from the first
 * row returned. _nome is set only by the first constructor or by the Nome property.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;

namespace Meldarel.Lib
{
    public class CFilial
    {
        string _nome;
        private string ConnectionString;
        private int _codigo_interno;
        private string _codigo;
        private string _descricao;

        /// <summary>
        /// Persiste uma filial em memória usando os parâmetros arg
        /// </summary>
        /// <param name="filial">Representa a chave única da filial no WB </param>
        /// <param name="codigo">Representa o código da filial no WB</param>
        /// <param name="nome">Representa o nome atribuido a filial no WB</param>
        public CFilial(int filial, string codigo, string nome)
        {
            _codigo_interno = filial;
            _codigo = codigo;
            _nome = nome;
        }


        public CFilial(string ConnectionString) 
        {
            this.ConnectionString = ConnectionString;
        }

        /// <summary>
        /// COUNT(filial) counts only rows with a non-null filial. SQL Server returns it as int,
        /// which makes the direct cast valid.
        /// </summary>
        public int getFiliaisCadastradas()
        {
            SqlConnection conn = new SqlConnection(ConnectionString);
            try
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand("select count(filial) from filiais", conn))
                {
                    return (int)cmd.ExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }


        /// <summary>
        /// Returns true when at least one branch has this fil_codigo. A null argument is sent as an
        /// empty string, because a null value would leave the parameter unsent.
        /// </summary>
        public bool filialCadastrada(string fil_codigo)
        {
            SqlConnection conn = new SqlConnection(ConnectionString);
            try
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand("select count(filial) from filiais where fil_codigo = @fil_codigo", conn))
                {
                    cmd.Parameters.AddWithValue("@fil_codigo", fil_codigo ?? "");
                    return (int)cmd.ExecuteScalar() >= 1;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }


        /// <summary>
        /// Has no filter, so it loads whichever row the server returns first. An empty table leaves
        /// the fields unchanged.
        /// </summary>
        public void buscaDadosFilial()
        {
            SqlConnection conn = new SqlConnection(ConnectionString);
            try
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand("select filial, fil_codigo, fil_descricao from filiais", conn))
                {
                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.HasRows)
                    {
                        dr.Read();
                        this._codigo_interno = Convert.ToInt32(dr["filial"].ToString());
                        this._codigo = dr["fil_codigo"].ToString();
                        this._descricao = dr["fil_descricao"].ToString();
                    }
                    dr.Close();
                    dr.Dispose();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }

        
        /// <summary>
        /// Loads the branch with the given internal id. When nothing matches, the fields keep their
        /// previous values. The SQL text uses the name in strPARAM_WB_FILIAIS_FILAL and the
        /// parameter object comes from paramWB_FILIAIS_FILIAL, so the two must agree.
        /// </summary>
        public void buscaDadosFilialByCodigoInterno(int codigo_interno)
        {
            SqlConnection conn = new SqlConnection(ConnectionString);

            try
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand("select filial, fil_codigo, fil_descricao from filiais where filial = "+Constantes.CWB.strPARAM_WB_FILIAIS_FILAL, conn))
                {
                    cmd.Parameters.Clear();
                    cmd.Parameters.Add(Constantes.CWB.paramWB_FILIAIS_FILIAL).Value = codigo_interno;
                    SqlDataReader dr;
                    try
                    {
                        dr = cmd.ExecuteReader();
                    }
                    finally { cmd.Parameters.Clear(); }
                    
                    if (dr.HasRows)
                    {
                        dr.Read();
                        this._codigo_interno = Convert.ToInt32(dr["filial"].ToString());
                        this._codigo = dr["fil_codigo"].ToString();
                        this._descricao = dr["fil_descricao"].ToString();
                    }
                    dr.Close();
                    dr.Dispose();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }        

        /// <summary>
        /// Returns the internal id for a fil_codigo. It returns 0 both when nothing matches and
        /// when any error occurs, and the instance is left unchanged.
        /// </summary>
        public int getCodigoInterno(string fil_codigo)
        {
            SqlConnection conn = new SqlConnection(ConnectionString);
            SqlCommand cmd = null;
            int i = 0;
            try
            {
                conn.Open();
                cmd = new SqlCommand("select filial from filiais where fil_codigo = @filial", conn);
                cmd.Parameters.AddWithValue("@filial", fil_codigo);
                SqlDataReader dr = cmd.ExecuteReader();
                if (dr.HasRows)
                {
                    dr.Read();
                    i = (int)dr["filial"];
                }
                dr.Close();
                dr.Dispose();
            }
            catch{ }
            finally
            {
                if (cmd != null) cmd.Dispose();
                if(conn.State == System.Data.ConnectionState.Open) conn.Close();
            }

            return i;

        }

        public string Codigo
        {
            get { return this._codigo; }
            set { this._codigo = value; }
        }

        public string Nome
        {
            get { return this._nome; }
            set { this._nome = value; }
        }

        public string Descricao
        {
            get { return this._descricao; }
            set { this._descricao = value; }
        }


        public int CodigoInterno
        {
            get { return this._codigo_interno; }
            set { this._codigo_interno = value; }
        }
    }
}
