/*
 * Plain payload holding a number, a message, a sender and a token. The empty constructor lets
 * serializers create it, and the other constructor sets all four at once.
 */
using System.Linq;

namespace Meldarel.JSON
{
    public class CJSON_MELDARELWhatsAppAPI
    {
        public string numero { get; set; }
        public string msg { get; set; }
        public string from { get; set; }
        public string token { get; set; }

        public CJSON_MELDARELWhatsAppAPI()
        {

        }

        public CJSON_MELDARELWhatsAppAPI(
                                    string numero,
                                    string msg,
                                    string from,
                                    string token
            )
        {
            this.numero = numero;
            this.msg = msg;
            this.from = from;
            this.token = token;
        }
    }
}
