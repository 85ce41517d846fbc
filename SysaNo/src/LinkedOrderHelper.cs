namespace SysaNo
{
	static class LinkedOrderHelper
	{
		// зажата ли клавиша CTRL, превращающая обычные заявки в привязанные к графику
		public static bool linkActive { get; private set; }

		public static void onLinkKey(bool pressed)
		{
			linkActive = pressed;
		}

		// получить номер заявки, привязанной к графику
		public static string ExtRef(string sec_code)
		{
			var ids = Config.instance.linkedOrdersIdMap;
			int curId;
			if (ids.dict.ContainsKey(sec_code))
			{
				curId = ids.dict[sec_code];
			}
			else
			{
				// A new security gets the next number after maxId and keeps it, e.g. maxId 4 gives
				// 5.
				curId = ++ids.maxId;
				ids.dict.Add(sec_code, curId);
			}

			return curId.ToString();
		}
	}
}
