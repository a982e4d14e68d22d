using System.Linq;

namespace symeNex.Helpers
{
    /// <summary>
    /// NIF no formato "PAIS" + "NUMERO" (ex.: PT999999990); sem país usa o país por defeito
    /// </summary>
    public static class NIFHelper
    {
        public static string NifPais(string nif_, string paisDefault_)
        {
            nif_ = GlobalHelper.toString(nif_).Trim().ToUpper();
            return nif_.Length >= 2 && char.IsLetter(nif_[0]) && char.IsLetter(nif_[1]) ? nif_.Substring(0, 2) : paisDefault_;
        }

        public static string NifNumero(string nif_)
        {
            nif_ = GlobalHelper.toString(nif_).Replace(" ", "").Trim().ToUpper();
            return nif_.Length >= 2 && char.IsLetter(nif_[0]) && char.IsLetter(nif_[1]) ? nif_.Substring(2) : nif_;
        }

        public static string NifPaisNumero(string nif_, string paisDefault_)
        {
            return NifPais(nif_, paisDefault_) + NifNumero(nif_);
        }

        /// <summary>
        /// NIF português: 9 dígitos e dígito de controlo (módulo 11); de outros países basta não ser vazio
        /// </summary>
        public static bool NifIsValido(this string nif_)
        {
            string numero_ = NifNumero(nif_);
            if (NifPais(nif_, "PT") != "PT") return numero_.Length > 0;
            if (numero_.Length != 9 || !numero_.All(char.IsDigit)) return false;
            int soma_ = 0;
            for (int i = 0; i < 8; i++) soma_ += (numero_[i] - '0') * (9 - i);
            int resto_ = soma_ % 11;
            return numero_[8] - '0' == (resto_ < 2 ? 0 : 11 - resto_);
        }
    }
}
