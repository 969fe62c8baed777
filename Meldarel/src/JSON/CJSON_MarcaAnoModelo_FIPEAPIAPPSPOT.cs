/*
 * Typed target for a JSON array that CJSON's download method wraps as {"Property1":[...]}. Each
 * list item holds the string fields of one entry.
 */
using System.Collections.Generic;

namespace Meldarel.JSON
{
    public class CJSON_MarcaAnoModelo_FIPEAPIAPPSPOT
    {
        public List<CAnoModelo_Combustivel> Property1 { get; set; }
    }

    public class CAnoModelo_Combustivel
    {
        public string fipe_marca { get; set; }
        public string fipe_codigo { get; set; }
        public string name { get; set; }
        public string marca { get; set; }
        public string key { get; set; }
        public string id { get; set; }
    }
}
