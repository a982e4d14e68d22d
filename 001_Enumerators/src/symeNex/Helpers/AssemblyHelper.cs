using System.Reflection;

namespace symeNex.Helpers
{
    public static class AssemblyHelper
    {
        /// <summary>
        /// "Nome Versão" do assembly (ex.: "ERP 1.2.0.0")
        /// </summary>
        public static string NomeVersao(Assembly assembly_)
        {
            return assembly_ == null ? "" : assembly_.GetName().Name + " " + assembly_.GetName().Version;
        }
    }
}
