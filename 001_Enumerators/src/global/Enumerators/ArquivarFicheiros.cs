namespace symeNex.Enumerators
{
	public enum ArquivarFicheiros
	{
		Null,
		LocalizacaoOriginal,
		Copia,
		Move,
	}
}
