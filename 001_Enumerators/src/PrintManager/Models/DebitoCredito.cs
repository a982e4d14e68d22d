/*
 * Supplies the fixed debit and credit choices, each pairing an Id letter with a name and a sign
 * character. Every call builds a new collection.
 */
using System;
using System.Collections.ObjectModel;

namespace symeNex.Models
{
    public class DebitoCredito
    {
        public String Id { get; set; }
        public String Designacao { get; set; }
        public String Sinal { get; set; }
        public static ObservableCollection<DebitoCredito> GetList()
        {
            return new ObservableCollection<DebitoCredito>()
            {
                new DebitoCredito(){Id="D", Designacao="Debito", Sinal="-"},
                new DebitoCredito(){Id="C", Designacao="Credito", Sinal="+"}
            };
        }
    }

}
