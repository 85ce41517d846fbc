/*
 * Holds the settings of one orderbook window, saved with the other window settings through the
 * XmlInclude list on WindowSettings. The field initializers are the defaults for a new window, and
 * an orderbookPanelWidth of -1 marks an unset width.
 */
using System;
using System.Collections.Generic;

namespace SysaNo
{
	public class OrderbookWindowSettings : WindowSettings
	{
		/// Outside it's a read-only thing; composed of secCode, market code and account (for positions window)
		public String[] secUid { get; set; }

		public bool centerBestQuotes = true;
		public bool continuous = false;
		public bool reverseOrder = false;
		public bool twoVolumeColumns = false;
		public bool showChart = true;
		public bool paramsPanelExpanded = true;
		public bool paramsButtonsExpanded = true;

		public int orderbookPanelWidth = -1;
		
		/// <summary>
		/// The shallow Clone in WindowSettings leaves a copy sharing this list with its source.
		/// </summary>
		public List<OrderbookColumn> savedColumns = new List<OrderbookColumn>();

		public decimal limitPrice = 0;
		public decimal indent = 0;
		public decimal ladderIndent;
		public int quantity = 1;
		public decimal ladderNumSteps = decimal.One;
		public decimal ladderStepSize = decimal.One;
		public bool topMost = false;
	}
}
