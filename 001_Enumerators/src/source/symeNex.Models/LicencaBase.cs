using System;
using symeNex.Enumerators;
using symeNex.Interfaces;

namespace symeNex.Models
{
    /// <summary>
    /// Licença da aplicação, com os dados que lhe forem dados (não gera nem valida chaves)
    /// </summary>
    public class LicencaBase : BaseClass, ILicenca
    {
        public int Id { get; set; }
        public DateTime Data { get; set; }
        public string Codigo { get; set; }
        public string AppName { get; set; }
        public DateTime Validade { get; set; }
        public int DiasSemValidacao { get; set; }
        public DateTime ValidacaoData { get; set; }
        public LicencaStatus Situacao { get; set; }
        public DateTime SituacaoData { get; set; }
        public string SituacaoMotivo { get; set; }
        public int TerminaisLicenciados { get; set; }
        public int AppVersion { get; set; }
        public string AppKey { get; set; }
    }
}
