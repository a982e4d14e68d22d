/*
 * Contract for a license record made up only of read-write properties, so each implementer holds
 * all of the state; Situacao uses LicencaStatus, whose default zero is Demonstracao, and every
 * date is a System.DateTime.
 */
using symeNex.Enumerators;

namespace symeNex.Interfaces
{
    public interface ILicenca
    {
        int Id { get; set; }
        System.DateTime Data { get; set; }
        string Codigo { get; set; }
        string AppName { get; set; }
        System.DateTime Validade { get; set; }
        int DiasSemValidacao { get; set; }
        System.DateTime ValidacaoData { get; set; }
        LicencaStatus Situacao { get; set; }
        System.DateTime SituacaoData { get; set; }
        string SituacaoMotivo { get; set; }
        int TerminaisLicenciados { get; set; }
        int AppVersion { get; set; }
        string AppKey { get; set; }
    }
    
}
