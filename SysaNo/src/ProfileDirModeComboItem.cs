/*
 * Combo box item whose ToString shows a market-profile buy/sell draw mode as Russian text, so the
 * combo displays it directly; a mode without a listed caption throws MissingMemberException.
 */
using System;

namespace SysaNo
{
	// комбобокс: режим отрисовки bid/ask
	class ProfileDirModeComboItem
	{
		public GlobalOrderbookSettings.MarketProfileBuySellDrawMode mode;

		public override string ToString()
		{
			switch (mode)
			{
				case GlobalOrderbookSettings.MarketProfileBuySellDrawMode.None: return "Не показывать";
				case GlobalOrderbookSettings.MarketProfileBuySellDrawMode.Columns: return "В 1 строку";
				case GlobalOrderbookSettings.MarketProfileBuySellDrawMode.Rows: return "В 2 строки";
				default: throw new MissingMemberException(mode.ToString());
			}
		}
	}
}
