using System;
using System.Collections.Generic;

namespace Meldarel.JSON
{
    /// <summary>
    /// <b>Entidade:</b> Auto_TokioApolicesResponse
    /// <b> Descrição:</b> Um veículo segurado da apólice (lista Auto do body de resposta de apólices da Tokio).
    /// </summary>
    public class Auto_TokioApolicesResponse
    {
        public List<DadosRamo_TokioApolicesResponse> DadosRamo { get; set; }
        /// <summary>
        /// Timestamp, como as datas das demais entidades da resposta.
        /// </summary>
        public long anoFabric { get; set; }
        public int anoModel { get; set; }
        public string cdFipe { get; set; }
        public string cdSusepCiaRenov { get; set; }
        public string chassi { get; set; }
        public string cor { get; set; }
        public string dsDispositivo { get; set; }
        public string modelVeic { get; set; }
        public string numApolRenov { get; set; }
        public string placa { get; set; }
        public Single prcContratacao { get; set; }
        public string renavam { get; set; }
        public string tpCombust { get; set; }
        public string zeroKM { get; set; }
    }
}
