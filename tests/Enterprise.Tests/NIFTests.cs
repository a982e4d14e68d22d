/*
 * Checks that assigning a bare number to NIF.Nif splits it into Pais and Numero, adds the PT
 * prefix, and raises PropertyChanged for Pais, Numero and Nif in that order.
 */
using System.Collections.Generic;
using symeNex.Models;
using Xunit;

namespace Enterprise.Tests
{
    public class NIFTests
    {
        [Fact]
        public void NIF_separa_pais_e_numero_e_avisa_pelos_nomes_das_propriedades()
        {
            var nif = new NIF();
            var avisos = new List<string>();
            nif.PropertyChanged += (s, e) => avisos.Add(e.PropertyName);

            Assert.Equal("", nif.Nif);
            nif.Nif = "501964843";

            Assert.Equal("PT", nif.Pais);
            Assert.Equal("501964843", nif.Numero);
            Assert.Equal("PT501964843", nif.Nif);
            Assert.Equal(new[] { "Pais", "Numero", "Nif" }, avisos);
        }
    }
}
