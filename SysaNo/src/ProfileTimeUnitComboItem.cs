/*
 * Combo box item whose ToString gives the Russian word for hours or minutes of a market-profile
 * time range; any other mode throws.
 */
using System;

namespace SysaNo
{
	// комбобокс
	class ProfileTimeUnitComboItem
	{
		public GlobalOrderbookSettings.MarketProfileTimeRangeMode mode;

		public override string ToString()
		{
			switch (mode)
			{
				case GlobalOrderbookSettings.MarketProfileTimeRangeMode.Hours: return "часов";
				case GlobalOrderbookSettings.MarketProfileTimeRangeMode.Minutes: return "минут";
				default: throw new MissingMemberException(mode.ToString());
			}
		}
	}
}
