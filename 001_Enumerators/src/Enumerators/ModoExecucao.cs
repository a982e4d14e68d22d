/// <summary>
/// Estrutura: 
/// outras propriedades, compatíveis com a v5.2.0, serão acrescentadas conforme necessidade
/// </summary>

namespace symeNex.Enumerators
{
    /// <summary>
    /// No explicit numbers: Producao is 0 and the default, so reordering members changes the
    /// numbers of the later ones.
    /// </summary>
    public enum ModoExecucao
    { 
        /// <summary>
        /// Correr em modo de produção, é o modo Normal
        /// </summary>
        Producao,
        /// <summary>
        /// Correr em modo de Formação, este modo apenas pode estar activo no caso de estar a ser utilizada a base de dados de Formação DorriMex_Formacao
        /// </summary>
        Formacao,
        /// <summary>
        /// Correr em modo de Desenvolvimento/Teste, este modo apenas pode estar activo no caso de estar a ser utilizada a base de dados de Formação DorriMex_Desenvolvimento
        /// </summary>
        Desenvolvimento,
        Manutencao
            
    }
}
