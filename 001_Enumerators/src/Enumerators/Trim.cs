using System;
// use as indicações na Função Trim(pText, Enumeradores.Trim)

namespace symeNex.Enumerators
{
    public enum Trim 
    { 
        /// <summary>
        /// TrimAll faz o pText.TrimStart().TrimEnd()
        /// </summary>
        TrimAll,
        /// <summary>
        /// TrimAll is 0 and therefore the default option.
        /// </summary>
        TrimStart,
        TrimEnd
        
    }
    
}
