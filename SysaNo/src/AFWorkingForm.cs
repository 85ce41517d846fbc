using System.Windows.Forms;
using Atentis.Connection;
using Atentis.Util;
using JalnerexTrading;
using SysaNo.Sound;
using NLog;

namespace SysaNo
{
	/// <summary>
	/// Base for working windows; every hook here is empty, so a form reacts only to what it
	/// overrides.
	/// </summary>
	class AFWorkingForm : Form
	{
		// назначает форме текущее соединение
		public virtual void assignConnection(Connection conn)
		{
			// в конкретных формах реализовано
		}

		// вызывается после изменения любой настройки в окне "Свойства"
		public virtual void onSettingsChanged()
		{
			// override
		}

		// вызывается после подключения к серверу
		public virtual void onSynchronized()
		{
			// override
		}

		// вызывается после изменения набора избранных инструментов
		public virtual void onSelectedSecuritiesChanged()
		{
			// override
		}

		// получить настройки вида окна для сохранения в конфиг
		public virtual WindowSettings saveConfig()
		{
			// The base form supplies no window settings; forms that keep a layout override this.
			return null;
		}

	}
}
