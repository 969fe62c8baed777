using System;
using Newtonsoft.Json;

namespace Meldarel.JSON
{
    /// <summary>
    /// <b>Entidade:</b> DadosCorretagem_TokioApolicesResponse
    /// <b> Descrição:</b> Entidade responsavel por configurar como eh esperado o body de resposta para Application name = DadosCorretagem_TokioApolices
    /// </summary>	
    public class DadosCorretagem_TokioApolicesResponse
    {
        public string lider { get; set; }
        /// <summary>
        /// Held as Single, so a share such as 33.33 is stored only approximately and shares may not
        /// add up exactly.
        /// </summary>
        public Single pcParticipacao { get; set; }
        /// <summary>
        /// The broker code is kept as a string, so any leading zeros in the body are preserved.
        /// </summary>
        public string cdCorretor { get; set; }
        public string nmCorretor { get; set; }
    }
}
