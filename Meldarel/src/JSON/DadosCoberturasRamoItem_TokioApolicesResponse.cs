using System;

namespace Meldarel.JSON
{
    /// <summary>
    /// <b>Entidade:</b> DadosCoberturasRamoItem_TokioApolicesResponse
    /// <b> Descrição:</b> Uma cobertura de um ramo do item segurado.
    /// </summary>
    public class DadosCoberturasRamoItem_TokioApolicesResponse
    {
        public int cdCobertura { get; set; }
        public string dcrCobertura { get; set; }
        public string tpFranquia { get; set; }
        public Single vlrISCobertura { get; set; }
        public Single premioCobertura { get; set; }
        public Single vlrFranquia { get; set; }
        public Single pcrBonus { get; set; }
    }
}
