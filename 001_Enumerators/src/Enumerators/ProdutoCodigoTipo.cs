namespace symeNex.Enumerators
{
    public enum ProdutoCodigoTipo
    {
        /// <summary>
        /// A = 0,   Automático, atribuído automaticaente no acto da inserção
        /// </summary>
        A = 0,
        /// <summary>
        /// B = 1,   BugiganGa, alfa-numérico
        /// </summary>
        B = 1,
        /// <summary>
        /// U = 2,   Usado 
        /// </summary>
        U = 2,
        /// <summary>
        /// F = 3,   Fornecedor
        /// </summary>
        F = 3,
        /// <summary>
        /// C = 4,   Cliente
        /// </summary>
        C = 4,
        /// <summary>
        /// D = 5     Diverso
        /// </summary>
        D = 5,
        ARTIGO_BARRAS = 6,
        DESIG = 7,
        /// <summary>
        /// Aliases: CODIGO and codigo equal A (0), BARRAS and Barras equal B (1), Fornecedor equals
        /// F (3); ToString on these values may return either name.
        /// </summary>
        CODIGO = A,
        codigo = A,
        BARRAS = B,
        Barras = B,
        Fornecedor = F
            
    }
}
