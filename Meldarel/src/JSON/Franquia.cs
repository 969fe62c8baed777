/*
 * Wraps one double behind a property; it defaults to 0 and any value is stored unchanged.
 */
using RestSharp;
using Newtonsoft.Json;

namespace Meldarel.JSON
{
    public class Franquia
    {
        private double _valFranquiaCasco;

        public double valFranquiaCasco
        {
            get { return this._valFranquiaCasco; }
            set { this._valFranquiaCasco = value; }
        }
    }
}
