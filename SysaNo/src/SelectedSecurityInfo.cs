using Atentis.Connection;
using Atentis.Cover;

namespace SysaNo
{
	public class SelectedSecurityInfo
	{
		public SelectedSecurityInfo()
		{
		}

		/// <summary>
		/// Only board, code and both names are copied; SecUid joins the first two as board:code.
		/// </summary>
		public SelectedSecurityInfo(SecurityInfo sec)
		{
			SecBoard = sec.secBoard;
			SecCode = sec.secCode;
			SecName = sec.secName;
			ShortName = sec.shortName;
		}

		public string SecBoard { get; set; }
		public string SecCode { get; set; }
		public string ShortName { get; set; }
		public string SecName { get; set; }	// используется на вкладке "стакан по котировкам рынка" в колонке SecboardShortName

		// обобщенное название ГО
		public string SecUid { get { return SecBoard + ":" + SecCode; } }
	}
}
