namespace symeNex.Models
{
    /// <summary>
    /// Licença da aplicação, com os dados que lhe forem dados (não gera nem valida chaves)
    /// </summary>
    public class LicencaBase : BaseClass
    {
        public int TerminaisLicenciados { get; set; }
    }
}
