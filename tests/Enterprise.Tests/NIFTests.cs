using System.Collections.Generic;
using symeNex.Helpers;
using symeNex.Models;
using Xunit;

namespace Enterprise.Tests
{
    public class NIFTests
    {
        [Fact]
        public void Valida_digito_de_controlo_do_NIF_portugues()
        {
            Assert.True(NIFHelper.NifIsValido("PT999999990"));
            Assert.True("501964843".NifIsValido());
            Assert.False("PT501964844".NifIsValido());
            Assert.False("50196484".NifIsValido());
            Assert.True("ES12345678Z".NifIsValido());
        }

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
