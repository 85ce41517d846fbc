/*
 * Holds one instrument's position data: board, code and short name, current and planned buy and
 * sell positions, an orders summary, and variation and initial margins.
 */
namespace SysaNo
{
	class HoldSecurityInfo
	{
		public string SecBoard { get; set; }
		public string SecCode { get; set; }
		public string ShortName { get; set; }

		// позиции в этом инструменте
		public long CurrentPos { get; set; }
		public long PlannedPosBuy { get; set; }
		public long PlannedPosSell { get; set; }
		public OrdersInfo ordersInfo;

		public double VariationMargin { get; set; }
		public double InitialMarginBuy { get; set; }
		public double InitialMarginSell { get; set; }
	}
}
