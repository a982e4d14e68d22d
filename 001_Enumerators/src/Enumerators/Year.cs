namespace symeNex.Enumerators
{
    /// <summary>
    /// Número de dígitos do ano (GlobalHelper.ano)
    /// </summary>
    public enum Year
    {
        YY = 2
    }
}
