/*
 * Lists the ways files can be archived; Desligado is an alias with Não_Arquivar's value.
 */
namespace symeNex.Enumerators
{
	public enum ArquivarFicheiros
	{
		Não_Arquivar,
		LocalizacaoOriginal,
		Copiar,
		Move,
		Desligado = Não_Arquivar,
	}
}
