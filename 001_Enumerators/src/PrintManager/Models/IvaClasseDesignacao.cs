/*
 * Pairs a Classe code with its Designacao text, with no logic.
 */
using System;

namespace symeNex.Models
{
    public class IvaClasseDesignacao
    {
        public String Classe { get; set; }
        public String Designacao { get; set; }
    }
}
