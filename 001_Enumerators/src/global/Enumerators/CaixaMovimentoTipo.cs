/*
 * Defines five one-letter cash-movement type codes; each Description attribute holds the full
 * name, readable through reflection.
 */
using System.ComponentModel;

namespace symeNex.Enumerators
{
	public enum CaixaMovimentoTipo
	{
		[Description("Abertura")]
		A,
		[Description("Fecho")]
		F,
		[Description("Diferenca")]
		D,
		[Description("Sangria")]
		S,
		[Description("Movimento")]
		M,
	}
}
