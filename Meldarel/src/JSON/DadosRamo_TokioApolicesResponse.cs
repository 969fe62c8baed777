using System;
using System.Collections.Generic;

namespace Meldarel.JSON
{
    /// <summary>
    /// <b>Entidade:</b> DadosRamo_TokioApolicesResponse
    /// <b> Descrição:</b> Dados de um ramo do item segurado, com as suas coberturas.
    /// </summary>
    public class DadosRamo_TokioApolicesResponse
    {
        public Single vlrISRamo { get; set; }
        public List<DadosCoberturasRamoItem_TokioApolicesResponse> IDadosCoberturasRamoItem { get; set; }
    }
}
