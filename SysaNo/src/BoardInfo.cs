using System;

namespace SysaNo
{
	class BoardInfo
	{
		public string boardId;
		public string boardName;	// может быть = null, если инфа о ней пришла не сразу

		public override string ToString()
		{
			// boardId is trimmed and must not be null; a null boardName prints as empty.
			return string.Format("{0} - {1}", boardId.Trim(), boardName);
		}
	}
}
