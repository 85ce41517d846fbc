/*
 * Combo box item for an instrument; the combo shows its short name.
 */
using System;

namespace SysaNo
{
	// элемент комбобокса управления инструментом
	class SecurityComboItem
	{
		public String SecBoard;
		public String SecCode;
		public String ShortName;

		public override string ToString()
		{
			return ShortName;
		}
	}
}
