/*
 * Holds one page of CItemCalculo entries with a paging flag, error strings and a status code, and
 * has no logic.
 */
using System.Collections.Generic;

namespace Meldarel.JSON
{
    public class CJSON_SAS_ITEMCALCULO
    {
        public List<CItemCalculo> ItemCalculo { get; set; }
        /// <summary>
        /// Nullable, so an unset count stays null rather than reading as zero.
        /// </summary>
        public int? QtdItensSelecionados { get; set; }
        public bool TemPaginaSequinte { get; set; }
        public List<string> Errors { get; set; }
        public int StatusCode { get; set; }
    }
}
