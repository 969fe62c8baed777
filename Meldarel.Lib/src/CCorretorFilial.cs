/*
 * Represents one broker/branch pair from CORRETORES_FILIAIS. It is built either directly from the
 * two ids or by loading the row whose CORFIL_CODIGO_EDIWEB matches a given code. Loading reads the
 * pair's ids and then builds a CCorretor and a CFilial that share the same connection string. It
 * fills them through buscaCodigoEfantasia and buscaDadosFilialByCodigoInterno. The connection and
 * command fields are created and disposed within each consultarCorretorFilial call.
 */
using System;
using System.Data.SqlClient;

namespace Meldarel.Lib
{
    public class CCorretorFilial
    {
        private int _codigoCorretor;
        private int _codigoFilial;
        private string _codigoEdiweb;
        private CCorretor _corretor;
        private CFilial _filial;

        private string _connectionString;
        private SqlConnection _conn;
        private SqlCommand _cmd;

        public CCorretor Corretor { get { return _corretor; } set { _corretor = value; } }
        public CFilial Filial { get { return _filial; } set { _filial = value; } }

        /// <summary>
        /// Fails construction when the lookup returns false or throws. The constructor's message
        /// names the code and appends the inner message.
        /// </summary>
        public CCorretorFilial(string argConnectionString, string argCodigoEdiweb)
        {
            try
            {
                _codigoEdiweb = argCodigoEdiweb;
                _connectionString = argConnectionString;

                if (!consultarCorretorFilial(_codigoEdiweb))
                    throw new Exception("Não foi possível consultar o par corretor/filial a partir do código ediweb '" + _codigoEdiweb + "'.");
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível instanciar Corretor/Filial a partir do código Ediweb '" + _codigoEdiweb + "'. Erro: " + ex.Message);
            }

        }

        /// <summary>
        /// Stores only the ids. _connectionString stays null, so the Corretor and Filial properties
        /// remain null until they are assigned.
        /// </summary>
        public CCorretorFilial(int argCodigoCorretor, int argCodigoFilial)
        {
            _codigoCorretor = argCodigoCorretor;
            _codigoFilial = argCodigoFilial;
        }



        /// <summary>
        /// Returns true only when exactly one row carries the code. No row returns false. A second
        /// row also returns false, but only after Corretor and Filial have already been filled from
        /// the first row. Any other failure, such as a non-int id column, becomes a generic
        /// exception without the original details.
        /// </summary>
        public bool consultarCorretorFilial(string argCodigoEdiweb)
        {
            try
            {
                _conn = new SqlConnection(_connectionString);
                try
                {
                    _conn.Open();
                    _cmd = new SqlCommand("SELECT * FROM CORRETORES_FILIAIS WHERE CORFIL_CODIGO_EDIWEB = @CORFIL_CODIGO_EDIWEB " , _conn);
                    try
                    {
                        // The shared parameter object is cleared from this command in the finally
                        // block so that it can be added elsewhere later.
                        _cmd.Parameters.Add(Constantes.CWB.paramWB_CORFIL_CODIGO_EDIWEB).Value = argCodigoEdiweb;
                        SqlDataReader dr = _cmd.ExecuteReader();
                        try
                        {
                            if (dr.HasRows && dr.Read() ) 
                            {
                                _codigoCorretor = (int)dr["corretor"];
                                _codigoFilial = (int)dr["filial"];
                                _corretor = new CCorretor(_connectionString);
                                // buscaCodigoEfantasia swallows its own errors, so a missing
                                // broker leaves Corretor with empty fields instead of failing
                                // here.
                                _corretor.buscaCodigoEfantasia(_codigoCorretor);
                                _filial = new CFilial(_connectionString);
                                _filial.buscaDadosFilialByCodigoInterno(_codigoFilial);
                                //for validate only one row is returned
                                try
                                {
                                    // The exception thrown below is caught by the catch that
                                    // follows it and turned into a false result.
                                    if ( dr.Read() )
                                        throw new Exception("Codigo Ediweb '" + argCodigoEdiweb + "' associado a mais de um par corretor/filial.");
                                }
                                catch { return false; }
                            } else return false;
                        }
                        finally
                        {
                            dr.Close();
                            dr.Dispose();
                        }
                    }
                    finally
                    {
                        _cmd.Parameters.Clear();
                        _cmd.Dispose();
                    }
                }
                finally
                {
                    _conn.Close();
                    _conn.Dispose();
                }
            }
            catch
            {
                throw new Exception("Não foi possível consultar Corretor/Filial a partir do codigo Ediweb.");
            }

            return true;
        }

    }
}
