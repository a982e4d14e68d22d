using System.IO;

namespace symeNex.Helpers
{
    public static class DirectoryHelper
    {
        /// <summary>
        /// Junta a pasta e o caminho relativo, mesmo quando este começa por "\" (Path.Combine largaria a pasta); "\" e "/" passam ao separador do sistema
        /// </summary>
        public static string Combine(DirectoryInfo directory_, string path_)
        {
            char[] separadores_ = { '\\', '/' };
            string caminho_ = directory_.FullName.TrimEnd(separadores_) + "\\" + GlobalHelper.toString(path_).TrimStart(separadores_);
            return caminho_.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
        }
    }
}
