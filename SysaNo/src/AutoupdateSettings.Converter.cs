/*
 * Two type converters turn setting values into Russian display words and back, so a property
 * editor can show and accept them. YesNoConverter maps bool through a two-word array indexed by
 * the value; AutoupdatePeriodConverter maps the three update-period enum values through a
 * dictionary, read forward for display and searched by value when parsing.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.ComponentModel;
using System.Globalization;

namespace SysaNo
{
	// конвертер bool из/в русское Да/Нет
	class YesNoConverter : BooleanConverter
	{
		private string[] values = new string[] { "Нет", "Да" };

		public override object ConvertTo(ITypeDescriptorContext context,
			CultureInfo culture, object value, Type destinationType)
		{
			if (value is Boolean && destinationType == typeof(string))
			{
				// false picks index 0 ("Нет"), true picks index 1 ("Да").
				return values[((bool)value) ? 1 : 0];
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var str = value as string;
			if (values[0] == str) return false;
			if (values[1] == str) return true;
			// Any other text, or a value that is not a string, is left to BooleanConverter.
			return base.ConvertFrom(context, culture, value);
		}
	}

	// конвертор enum'а с периодами
	class AutoupdatePeriodConverter : EnumConverter
	{
		private Dictionary<AutoupdateSettings.T_CheckUpdatesPeriod, string> dict = new Dictionary<AutoupdateSettings.T_CheckUpdatesPeriod, string>()
			{
				{ AutoupdateSettings.T_CheckUpdatesPeriod.CUP_Day, "день" },
				{ AutoupdateSettings.T_CheckUpdatesPeriod.CUP_Week, "неделю" },
				{ AutoupdateSettings.T_CheckUpdatesPeriod.CUP_Month, "месяц" }
			};

		public AutoupdatePeriodConverter() : base(typeof(AutoupdateSettings.T_CheckUpdatesPeriod))
		{
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(AutoupdateSettings.T_CheckUpdatesPeriod))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context,
			CultureInfo culture, object value, Type destinationType)
		{
			if (value is AutoupdateSettings.T_CheckUpdatesPeriod && destinationType == typeof(string))
			{
				// Only the three listed periods have text; any other enum value makes the indexer
				// throw.
				return dict[(AutoupdateSettings.T_CheckUpdatesPeriod)value];
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string txt = value as string;
			// Parses by finding the one entry whose text matches, so unknown or null text makes
			// Single throw instead of reaching the base converter.
			return dict.Single(x => x.Value == txt).Key;
		}
	}
}
