/*
 * Holds one outgoing SMS request as three strings: the destination, the message text and an
 * optional scheduled date. Each value is stored exactly as given, and nothing here checks its
 * format or whether it is empty.
 */
namespace Meldarel.JSON
{
    public class CJSON_SMS_Envio
    {
        string _destination;
        string _messageText;
        string _scheduledDate;


        public string destination
        {
            get => _destination;
            set => _destination = value;
        }

        public string messageText
        {
            get => _messageText;
            set => _messageText = value;
        }

        public string scheduledDate
        {
            get => _scheduledDate;
            set => _scheduledDate = value;
        }

        /// <summary>
        /// This is the class's only constructor, so destination and text must be supplied up front.
        /// Omitting scheduledDate leaves it null.
        /// </summary>
        public CJSON_SMS_Envio(string destination, string messageText, string scheduledDate = null)
        {
            this.destination = destination;
            this.messageText = messageText;
            this.scheduledDate = scheduledDate;
        }
    }
}
