using System;
using System.IO;
using System.Linq;

namespace symeNex.Helpers
{
    public static class FileHelper
    {
        public static FileInfo GetNewestFile(string directory_, string searchPattern_)
        {
            if (!Directory.Exists(directory_)) return null;
            return new DirectoryInfo(directory_).GetFiles(searchPattern_).OrderByDescending(f => f.LastWriteTime).FirstOrDefault();
        }

        /// <summary>
        /// Executável java de JAVA_HOME, ou o primeiro encontrado no PATH; null se não existir
        /// </summary>
        public static FileInfo GetJavaInstallationPath()
        {
            string exe_ = Path.DirectorySeparatorChar == '\\' ? "java.exe" : "java";
            string javaHome_ = Environment.GetEnvironmentVariable("JAVA_HOME");
            var pastas_ = (string.IsNullOrWhiteSpace(javaHome_) ? new string[0] : new[] { Path.Combine(javaHome_, "bin") })
                .Concat(GlobalHelper.toString(Environment.GetEnvironmentVariable("PATH")).Split(Path.PathSeparator));
            return pastas_.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => new FileInfo(Path.Combine(p, exe_))).FirstOrDefault(f => f.Exists);
        }

        /// <summary>
        /// Acrescenta o texto ao log do ficheiro (ficheiro + ".log")
        /// </summary>
        public static void WriteLogFile(string file_, string text_)
        {
            File.AppendAllText(file_ + ".log", text_ + Environment.NewLine);
        }

        public static FileInfo GetUniqueFileName(string fullFileName_, bool numeraSempre_)
        {
            return GetUniqueNumberedFullFileName(fullFileName_, "_", numeraSempre_);
        }

        /// <summary>
        /// Nome livre: o próprio, se não existir e numeraSempre_ for false; senão nome + separador + número
        /// </summary>
        public static FileInfo GetUniqueNumberedFullFileName(string fullFileName_, string separador_, bool numeraSempre_)
        {
            string pasta_ = Path.GetDirectoryName(fullFileName_);
            string nome_ = Path.GetFileNameWithoutExtension(fullFileName_);
            string extensao_ = Path.GetExtension(fullFileName_);
            FileInfo file_ = new FileInfo(fullFileName_);
            for (int i = 1; file_.Exists || (numeraSempre_ && i == 1); i++)
                file_ = new FileInfo(Path.Combine(pasta_, nome_ + separador_ + i + extensao_));
            return file_;
        }
    }
}
