/*
 * Defines three cash-movement origin codes, each tagged with a Description attribute holding its
 * long name.
 */
using System.ComponentModel;

namespace symeNex.Enumerators
{
	public enum CaixaMovimentoOrigem
	{
		[Description("Faturacao")]
		FT,
		[Description("ContasCorrentes")]
		CC,
		[Description("Caixa")]
		CX,
	}
}
