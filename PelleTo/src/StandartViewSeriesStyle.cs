/*
 * Supplies default drawing settings for indicator series by their display name. GetStyle tests the
 * name against fixed literals with exact, case-sensitive comparison and fills a fresh
 * OtherParamControlValues with a style, a colour and a thickness. The literals do not overlap, so
 * at most one block applies.
 */
namespace PelleTo
{
    static class StandartViewSeriesStyle
    {
        /// <summary>
        /// Every name listed here gets thickness 1; a name matching no literal returns the values
        /// the OtherParamControlValues constructor leaves in place.
        /// </summary>
        public static OtherParamControlValues GetStyle(string name)
        {
            OtherParamControlValues val = new OtherParamControlValues();
            // The three moving-average names share one style, a red line.
            if (name == "EMA" || name == "SMA" || name == "WMA")
            {
                val.Style = ViewSeriesStyle.Line;
                val.Color = System.Windows.Media.Colors.Red;
                val.Thikness = 1;
            }
            // "Объем", "Доход" and "Убыток" are drawn as columns; the first two are dark green and
            // "Убыток" is dark red.
            if (name == "Объем")
            {
                val.Style = ViewSeriesStyle.Column;
                val.Color = System.Windows.Media.Colors.DarkGreen;
                val.Thikness = 1;
            }
            if (name == "Доход")
            {
                val.Style = ViewSeriesStyle.Column;
                val.Color = System.Windows.Media.Colors.DarkGreen;
                val.Thikness = 1;
            }
            if (name == "Убыток")
            {
                val.Style = ViewSeriesStyle.Column;
                val.Color = System.Windows.Media.Colors.DarkRed;
                val.Thikness = 1;
            }
            if (name == "Signal")
            {
                val.Style = ViewSeriesStyle.Line;
                val.Color = System.Windows.Media.Colors.Red;
                val.Thikness = 1;
            }
            // The MACD histogram is drawn as brown columns and its line, in the next block, as a
            // blue line.
            if (name == "MACD Histogram")
            {
                val.Style = ViewSeriesStyle.Column;
                val.Color = System.Windows.Media.Colors.Brown;
                val.Thikness = 1;
            }
            if (name == "MACD Line")
            {
                val.Style = ViewSeriesStyle.Line;
                val.Color = System.Windows.Media.Colors.Blue;
                val.Thikness = 1;
            }
            if (name == "%K")
            {
                val.Style = ViewSeriesStyle.Line;
                val.Color = System.Windows.Media.Colors.BlueViolet;
                val.Thikness = 1;
            }
            // PSAR is the only series drawn as scatter points, in cyan.
            if (name == "PSAR")
            {
                val.Style = ViewSeriesStyle.Scatter;
                val.Color = System.Windows.Media.Colors.Cyan;
                val.Thikness = 1;
            }
            if (name == "MFI")
            {
                val.Style = ViewSeriesStyle.Line;
                val.Color = System.Windows.Media.Colors.Magenta;
                val.Thikness = 1;
            }
            // Horizontal level lines, whether upper, lower or plain, all use a blue line.
            if (name == "U HLine" || name == "L HLine" || name == "HLine")
            {
                val.Style = ViewSeriesStyle.Line;
                val.Color = System.Windows.Media.Colors.Blue;
                val.Thikness = 1;
            }
            if (name == "Median Price")
            {
                val.Style = ViewSeriesStyle.Line;
                val.Color = System.Windows.Media.Colors.GreenYellow;
                val.Thikness = 1;
            }
            // Levels R1 to R3 use green lines, and S1 to S3 in the next block use red.
            if (name == "R1" || name == "R2" || name == "R3")
            {
                val.Style = ViewSeriesStyle.Line;
                val.Color = System.Windows.Media.Colors.Green;
                val.Thikness = 1;
            }
            if (name == "S1" || name == "S2" || name == "S3")
            {
                val.Style = ViewSeriesStyle.Line;
                val.Color = System.Windows.Media.Colors.Red;
                val.Thikness = 1;
            }
            if (name == "RVI")
            {
                val.Style = ViewSeriesStyle.Line;
                val.Color = System.Windows.Media.Colors.Magenta;
                val.Thikness = 1;
            }
            if (name == "Tenkan")
            {
                val.Style = ViewSeriesStyle.Line;
                val.Color = System.Windows.Media.Colors.Red;
                val.Thikness = 1;
            }
            if (name == "Kijun")
            {
                val.Style = ViewSeriesStyle.Line;
                val.Color = System.Windows.Media.Colors.Blue;
                val.Thikness = 1;
            }
            // Kumo is the only band style, and the only name that also sets Color2, BandColor and
            // BandColor2.
            if (name == "Kumo")
            {
                val.Style = ViewSeriesStyle.Band;
                val.Color = System.Windows.Media.Colors.OrangeRed;
                val.Color2 = System.Windows.Media.Colors.MediumVioletRed;
                // Alpha 60 out of 255 makes both band fills about 24 percent opaque, so candles
                // behind the band stay visible.
                val.BandColor = System.Windows.Media.Color.FromArgb(60, System.Windows.Media.Colors.SandyBrown.R, 
                    System.Windows.Media.Colors.SandyBrown.G, System.Windows.Media.Colors.SandyBrown.B);
                val.BandColor2 = System.Windows.Media.Color.FromArgb(60, System.Windows.Media.Colors.Brown.R,
                    System.Windows.Media.Colors.Brown.G, System.Windows.Media.Colors.Brown.B);
                val.Thikness = 1;
            }
            if (name == "Chikou")
            {
                val.Style = ViewSeriesStyle.Line;
                val.Color = System.Windows.Media.Colors.Green;
                val.Thikness = 1;
            }
            // Each call returns a new object, so a caller can change the result without affecting
            // later calls.
            return val;
        }
    }
}
