using System;
using System.IO;

namespace symeNex.Helpers
{
    public static class LogHelper
    {
        /// <summary>
        /// Acrescenta a mensagem, com data e hora, ao ficheiro de log (novo_ = começa o ficheiro de novo)
        /// </summary>
        public static void SaveLog(string message_, string logFile_, bool novo_)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(logFile_)));
            string line_ = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message_ + Environment.NewLine;
            if (novo_) File.WriteAllText(logFile_, line_);
            else File.AppendAllText(logFile_, line_);
        }
    }
}
