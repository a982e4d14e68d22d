/*
 * Pairs a Classe code with a Taxa rate, defaulting to "0200" and 23.
 */
using System;

namespace symeNex.Models
{
    public class IvaClasseTaxa
    {
        public String Classe { get; set; } = "0200";
        public Decimal Taxa { get; set; } = 23M;
        public String IMotivo { get; set; } = "";
    }
}
