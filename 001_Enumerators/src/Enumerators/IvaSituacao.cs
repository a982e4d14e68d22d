using System.ComponentModel;
/// <summary>
/// Armazena as situações do iva nos valores de referência do documento
/// </summary>
namespace symeNex.Enumerators
{
    public enum IvaSituacao
    {
        [Description("Acresce valor do iva aos valores de referência")]
        Exclusive,
        [Description("Retira o valor do iva aos valores de referência")]
        Inclusive,
        Desconhecido,
        /// <summary>
        /// Integrado equals Inclusive (1) and Nenhum equals Desconhecido (2); these alias names
        /// carry no Description.
        /// </summary>
        Integrado = Inclusive,
        Nenhum = Desconhecido
    }
}
