/*
 * Builds a fixed catalogue of chart colour schemes once, when the class is first used, and hands
 * them out by display name. The static constructor creates one Theme per scheme and fills it with
 * WPF Color values (alpha, red, green, blue, each 0 to 255) for candles, grid, axis labels, the
 * scroll strip and modifiers. It then registers each theme in the shared dictionary under a
 * Cyrillic key. GetTheme is only a keyed lookup into that dictionary, so the key strings added at
 * the end are the exact names callers must pass.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace PelleTo
{
    /// <summary>
    /// Being static, the class holds one process-wide catalogue. The runtime runs the static
    /// constructor once, even under concurrent first use, and before any access to GetTheme or
    /// ThemeDictionary. Callers therefore always start with the eleven built-in entries present.
    /// </summary>
    static class MyThemeManager
    {
        /// <summary>
        /// Public and mutable: any caller can add, replace or remove themes after start-up, and
        /// GetTheme sees those changes. Keys use the default string comparer, so lookups are
        /// ordinal and case-sensitive. The field initializer runs before the static constructor
        /// body, which is why the Add calls at its end find a non-null dictionary.
        /// </summary>
        public static Dictionary<string, Theme> ThemeDictionary = new Dictionary<string, Theme>();

        /// <summary>
        /// Returns whatever is stored under exactly this name, including entries put in later
        /// through ThemeDictionary.
        /// </summary>
        public static Theme GetTheme(String name)
        {
            // The indexer throws KeyNotFoundException for an unknown name and
            // ArgumentNullException for null. There is no fallback theme, so a caller whose name
            // may not match a key must check with ContainsKey or TryGetValue first.
            return ThemeDictionary[name];
        }

        /// <summary>
        /// Each block below builds one Theme by setting the same nineteen colour properties in the
        /// same order. A property added to Theme must be set in every block, or those themes keep
        /// whatever default Theme gives it. If anything here throws, the type fails to initialize
        /// and every later use of MyThemeManager throws TypeInitializationException.
        /// </summary>
        static MyThemeManager()
        {
            Theme ThemeEclipse = new Theme();
            // Color is a struct with byte channels, so each object initializer yields an
            // independent value. A = 255 is fully opaque and A = 0 fully transparent.
            ThemeEclipse.UpCandleBody = new Color() { A = 255, R = 255, G = 255, B = 255 };
            ThemeEclipse.DownCandleBody = new Color() { A = 255, R = 75, G = 127, B = 186 };
            ThemeEclipse.UpCandleWick = new Color() { A = 255, R = 255, G = 255, B = 255 };
            ThemeEclipse.DownCandleWick = new Color() { A = 255, R = 77, G = 184, B = 255 };
            // Colors.Black is opaque black (A 255, R G B 0), so these three properties are solid
            // black in this theme.
            ThemeEclipse.SeriesListColor = Colors.Black;
            ThemeEclipse.PriceSeriesOHLCLabel = Colors.Black;
            // With A = 60 the background is only about 24 percent opaque (60 / 255 ≈ 0.235), so
            // whatever lies behind the chart shows through. It is the only one of the eleven
            // themes whose ChartBackground is not fully opaque.
            ThemeEclipse.ChartBackground = new Color() { A = 60, R = 71, G = 71, B = 71 };
            // ChartForeground is set separately from ChartBackground. Here A = 206 gives about 81
            // percent opacity (206 / 255 ≈ 0.81), again the only non-opaque foreground among the
            // themes.
            ThemeEclipse.ChartForeground = new Color() { A = 206, R = 86, G = 86, B = 86 };
            ThemeEclipse.PriceSeriesColor = Colors.Black;
            // Both grids are grey at partial alpha: minor at 73 / 255 ≈ 29 percent and major at
            // 119 / 255 ≈ 47 percent. The major grid colour is thus the more opaque of the two.
            ThemeEclipse.MinorGridColor = new Color() { A = 73, R = 50, G = 50, B = 50 };
            ThemeEclipse.MajorGridColor = new Color() { A = 119, R = 45, G = 45, B = 45 };

            ThemeEclipse.AxisLabelStroke = Colors.Black;
            ThemeEclipse.AxisLabelBackground = new Color() { A = 216, R = 81, G = 81, B = 81 };
            ThemeEclipse.AxisTextColor = Colors.Black;

            ThemeEclipse.ScrollSeriesColor = Colors.Black;
            // Every theme sets these four scroll colours as a group. ScrollBacground must be
            // referred to under exactly that spelling.
            ThemeEclipse.ScrollAreaColor = new Color() { A = 234, R = 58, G = 58, B = 58 };
            ThemeEclipse.ScrollBacground = new Color() { A = 156, R = 135, G = 205, B = 235 };
            ThemeEclipse.ScrollNonSelectedAreaColor = new Color() { A = 142, R = 56, G = 56, B = 56 };

            // ModifierColor is near-black (30, 30, 30) in each theme with a light chart background
            // (Autumn, Aurora, White, Northern, Sahara) and opaque white in the other six.
            ThemeEclipse.ModifierColor = new Color() { A = 255, R = 255, G = 255, B = 255 };

            // Lightning reuses Eclipse's four candle colours unchanged. Its background and
            // foreground are both opaque dark grey (53, 53, 53).
            Theme ThemeLightning = new Theme();
            ThemeLightning.UpCandleBody = new Color() { A = 255, R = 255, G = 255, B = 255 };
            ThemeLightning.DownCandleBody = new Color() { A = 255, R = 75, G = 127, B = 186 };
            ThemeLightning.UpCandleWick = new Color() { A = 255, R = 255, G = 255, B = 255 };
            ThemeLightning.DownCandleWick = new Color() { A = 255, R = 77, G = 184, B = 255 };
            ThemeLightning.SeriesListColor = new Color() { A = 255, R = 255, G = 149, B = 22 };
            ThemeLightning.PriceSeriesOHLCLabel = new Color() { A = 209, R = 255, G = 255, B = 255 };
            ThemeLightning.ChartBackground = new Color() { A = 255, R = 53, G = 53, B = 53 };
            ThemeLightning.ChartForeground = new Color() { A = 255, R = 53, G = 53, B = 53 };
            ThemeLightning.PriceSeriesColor = new Color() { A = 216, R = 77, G = 184, B = 255 };
            ThemeLightning.MinorGridColor = new Color() { A = 73, R = 150, G = 150, B = 150 };
            ThemeLightning.MajorGridColor = new Color() { A = 150, R = 150, G = 150, B = 150 };

            ThemeLightning.AxisLabelStroke = Colors.Black;
            ThemeLightning.AxisLabelBackground = new Color() { A = 255, R = 77, G = 184, B = 255 };
            ThemeLightning.AxisTextColor = new Color() { A = 255, R = 255, G = 255, B = 255 };

            ThemeLightning.ScrollSeriesColor = new Color() { A = 255, R = 255, G = 255, B = 255 };
            ThemeLightning.ScrollAreaColor = new Color() { A = 154, R = 87, G = 185, B = 255 };
            // ScrollBacground here is opaque pure red (255, 0, 0); no other theme uses a saturated
            // red for this property.
            ThemeLightning.ScrollBacground = new Color() { A = 255, R = 255, G = 0, B = 0 };
            ThemeLightning.ScrollNonSelectedAreaColor = new Color() { A = 110, R = 255, G = 255, B = 255 };

            ThemeLightning.ModifierColor = new Color() { A = 255, R = 255, G = 255, B = 255 };


            // Green up candles and red down candles, with each wick a darker shade of its body,
            // e.g. up body 154, 204, 154 against up wick 74, 153, 74.
            Theme ThemeAutumn = new Theme();
            ThemeAutumn.UpCandleBody = new Color() { A = 255, R = 154, G = 204, B = 154 };
            ThemeAutumn.DownCandleBody = new Color() { A = 255, R = 221, G = 137, B = 139 };
            ThemeAutumn.UpCandleWick = new Color() { A = 255, R = 74, G = 153, B = 74 };
            ThemeAutumn.DownCandleWick = new Color() { A = 255, R = 219, G = 83, B = 87 };
            ThemeAutumn.SeriesListColor = new Color() { A = 255, R = 183, G = 74, B = 0 };
            ThemeAutumn.PriceSeriesOHLCLabel = new Color() { A = 255, R = 58, G = 30, B = 35 };
            // Light grey (216) background with black axis text. Northern below repeats this
            // background and foreground, both grids, the OHLC label, the modifier and all four
            // scroll colours exactly. The two themes differ only in candles, SeriesListColor,
            // PriceSeriesColor and AxisLabelBackground.
            ThemeAutumn.ChartBackground = new Color() { A = 255, R = 216, G = 216, B = 216 };
            ThemeAutumn.ChartForeground = new Color() { A = 255, R = 216, G = 216, B = 216 };
            ThemeAutumn.PriceSeriesColor = new Color() { A = 203, R = 173, G = 65, B = 68 };
            ThemeAutumn.MinorGridColor = new Color() { A = 107, R = 150, G = 150, B = 150 };
            ThemeAutumn.MajorGridColor = new Color() { A = 125, R = 122, G = 122, B = 122 };

            ThemeAutumn.AxisLabelStroke = Colors.Black;
            ThemeAutumn.AxisLabelBackground = new Color() { A = 255, R = 209, G = 80, B = 84 };
            ThemeAutumn.AxisTextColor = Colors.Black;

            ThemeAutumn.ScrollSeriesColor = new Color() { A = 255, R = 165, G = 165, B = 165 };
            ThemeAutumn.ScrollAreaColor = new Color() { A = 154, R = 229, G = 147, B = 86 };
            ThemeAutumn.ScrollBacground = new Color() { A = 255, R = 209, G = 209, B = 209 };
            ThemeAutumn.ScrollNonSelectedAreaColor = new Color() { A = 142, R = 255, G = 255, B = 255 };

            ThemeAutumn.ModifierColor = new Color() { A = 255, R = 30, G = 30, B = 30 };


            // Night shares its grid colours, SeriesListColor and OHLC label with Lightning. It
            // uses a very dark blue (0, 19, 30) for background, foreground and ScrollBacground
            // alike, so the scroll strip matches the chart.
            Theme ThemeNight = new Theme();
            ThemeNight.UpCandleBody = new Color() { A = 255, R = 100, G = 196, B = 100 };
            ThemeNight.DownCandleBody = new Color() { A = 255, R = 193, G = 91, B = 95 };
            ThemeNight.UpCandleWick = new Color() { A = 255, R = 0, G = 224, B = 2 };
            ThemeNight.DownCandleWick = new Color() { A = 255, R = 249, G = 46, B = 52 };
            ThemeNight.SeriesListColor = new Color() { A = 255, R = 255, G = 149, B = 22 };
            ThemeNight.PriceSeriesOHLCLabel = new Color() { A = 209, R = 255, G = 255, B = 255 };
            ThemeNight.ChartBackground = new Color() { A = 255, R = 0, G = 19, B = 30 };
            ThemeNight.ChartForeground = new Color() { A = 255, R = 0, G = 19, B = 30 };
            ThemeNight.PriceSeriesColor = new Color() { A = 203, R = 249, G = 46, B = 52 };
            ThemeNight.MinorGridColor = new Color() { A = 73, R = 150, G = 150, B = 150 };
            ThemeNight.MajorGridColor = new Color() { A = 150, R = 150, G = 150, B = 150 };

            ThemeNight.AxisLabelStroke = Colors.Black;
            ThemeNight.AxisLabelBackground = new Color() { A = 228, R = 249, G = 46, B = 52 };
            ThemeNight.AxisTextColor = new Color() { A = 255, R = 255, G = 255, B = 255 };

            ThemeNight.ScrollSeriesColor = new Color() { A = 255, R = 221, G = 236, B = 255 };
            ThemeNight.ScrollAreaColor = new Color() { A = 154, R = 23, G = 89, B = 137 };
            ThemeNight.ScrollBacground = new Color() { A = 255, R = 0, G = 19, B = 30 };
            ThemeNight.ScrollNonSelectedAreaColor = new Color() { A = 110, R = 255, G = 255, B = 255 };

            ThemeNight.ModifierColor = new Color() { A = 255, R = 255, G = 255, B = 255 };


            // A light theme: near-white background 248, 250, 255 and black axis text. The red 219,
            // 71, 75 is reused for the down wick, the OHLC label and, at A = 191 (about 75
            // percent), the price series.
            Theme ThemeAurora = new Theme();
            ThemeAurora.UpCandleBody = new Color() { A = 255, R = 153, G = 239, B = 153 };
            ThemeAurora.DownCandleBody = new Color() { A = 255, R = 249, G = 139, B = 145 };
            ThemeAurora.UpCandleWick = new Color() { A = 255, R = 79, G = 170, B = 79 };
            ThemeAurora.DownCandleWick = new Color() { A = 255, R = 219, G = 71, B = 75 };
            ThemeAurora.SeriesListColor = new Color() { A = 255, R = 224, G = 124, B = 12 };
            ThemeAurora.PriceSeriesOHLCLabel = new Color() { A = 255, R = 219, G = 71, B = 75 };
            ThemeAurora.ChartBackground = new Color() { A = 255, R = 248, G = 250, B = 255 };
            ThemeAurora.ChartForeground = new Color() { A = 255, R = 248, G = 250, B = 255 };
            ThemeAurora.PriceSeriesColor = new Color() { A = 191, R = 219, G = 71, B = 75 };
            ThemeAurora.MinorGridColor = new Color() { A = 73, R = 150, G = 150, B = 150 };
            ThemeAurora.MajorGridColor = new Color() { A = 150, R = 150, G = 150, B = 150 };

            ThemeAurora.AxisLabelStroke = Colors.Black;
            ThemeAurora.AxisLabelBackground = new Color() { A = 255, R = 252, G = 108, B = 112 };
            ThemeAurora.AxisTextColor = Colors.Black;

            ThemeAurora.ScrollSeriesColor = new Color() { A = 255, R = 64, G = 204, B = 82 };
            ThemeAurora.ScrollAreaColor = new Color() { A = 154, R = 86, G = 162, B = 229 };
            ThemeAurora.ScrollBacground = new Color() { A = 255, R = 255, G = 255, B = 255 };
            ThemeAurora.ScrollNonSelectedAreaColor = new Color() { A = 110, R = 255, G = 255, B = 255 };

            ThemeAurora.ModifierColor = new Color() { A = 255, R = 30, G = 30, B = 30 };


            // Snow is one of the five themes whose ChartBackground and ChartForeground differ,
            // here pure black against 10, 10, 10. In Lightning, Autumn, Night, Aurora, White and
            // Northern the two are equal.
            Theme ThemeSnow = new Theme();
            ThemeSnow.UpCandleBody = new Color() { A = 255, R = 255, G = 255, B = 255 };
            // Candles are monochrome: white up bodies and wicks, grey down body (173) and darker
            // grey down wick (158).
            ThemeSnow.DownCandleBody = new Color() { A = 255, R = 173, G = 173, B = 173 };
            ThemeSnow.UpCandleWick = new Color() { A = 255, R = 255, G = 255, B = 255 };
            ThemeSnow.DownCandleWick = new Color() { A = 255, R = 158, G = 158, B = 158 };
            ThemeSnow.SeriesListColor = new Color() { A = 255, R = 179, G = 222, B = 237 };
            ThemeSnow.PriceSeriesOHLCLabel = new Color() { A = 255, R = 255, G = 255, B = 255 };
            ThemeSnow.ChartBackground = new Color() { A = 255, R = 0, G = 0, B = 0 };
            ThemeSnow.ChartForeground = new Color() { A = 255, R = 10, G = 10, B = 10 };
            ThemeSnow.PriceSeriesColor = new Color() { A = 196, R = 206, G = 206, B = 206 };
            // These two grid colours are identical to White's grid colours.
            ThemeSnow.MinorGridColor = new Color() { A = 57, R = 90, G = 133, B = 145 };
            ThemeSnow.MajorGridColor = new Color() { A = 115, R = 98, G = 141, B = 160 };

            ThemeSnow.AxisLabelStroke = Colors.Black;
            ThemeSnow.AxisLabelBackground = new Color() { A = 255, R = 198, G = 198, B = 198 };
            ThemeSnow.AxisTextColor = new Color() { A = 255, R = 255, G = 255, B = 255 };

            ThemeSnow.ScrollSeriesColor = new Color() { A = 255, R = 255, G = 255, B = 255 };
            ThemeSnow.ScrollAreaColor = new Color() { A = 190, R = 96, G = 143, B = 147 };
            ThemeSnow.ScrollBacground = new Color() { A = 255, R = 15, G = 15, B = 15 };
            ThemeSnow.ScrollNonSelectedAreaColor = new Color() { A = 142, R = 255, G = 255, B = 255 };

            ThemeSnow.ModifierColor = new Color() { A = 255, R = 255, G = 255, B = 255 };


            // High-contrast light theme: white background and up bodies, black down bodies and
            // wicks. The up wick is dark grey (84, 84, 84) rather than white.
            Theme ThemeWhite = new Theme();
            ThemeWhite.UpCandleBody = new Color() { A = 255, R = 255, G = 255, B = 255 };
            ThemeWhite.DownCandleBody = new Color() { A = 255, R = 0, G = 0, B = 0 };
            ThemeWhite.UpCandleWick = new Color() { A = 255, R = 84, G = 84, B = 84 };
            ThemeWhite.DownCandleWick = new Color() { A = 255, R = 0, G = 0, B = 0 };
            ThemeWhite.SeriesListColor = new Color() { A = 255, R = 11, G = 85, B = 158 };
            ThemeWhite.PriceSeriesOHLCLabel = new Color() { A = 255, R = 178, G = 26, B = 19 };
            ThemeWhite.ChartBackground = new Color() { A = 255, R = 255, G = 255, B = 255 };
            ThemeWhite.ChartForeground = new Color() { A = 255, R = 255, G = 255, B = 255 };
            ThemeWhite.PriceSeriesColor = new Color() { A = 167, R = 41, G = 41, B = 48 };
            ThemeWhite.MinorGridColor = new Color() { A = 57, R = 90, G = 133, B = 145 };
            ThemeWhite.MajorGridColor = new Color() { A = 115, R = 98, G = 141, B = 160 };

            // The only theme whose AxisLabelStroke is not Colors.Black. Stroke and background are
            // swapped here to white on black.
            ThemeWhite.AxisLabelStroke = new Color() { A = 255, R = 255, G = 255, B = 255 };
            ThemeWhite.AxisLabelBackground = new Color() { A = 255, R = 0, G = 0, B = 0 };
            ThemeWhite.AxisTextColor = Colors.Black;

            ThemeWhite.ScrollSeriesColor = new Color() { A = 255, R = 255, G = 255, B = 255 };
            ThemeWhite.ScrollAreaColor = new Color() { A = 162, R = 113, G = 170, B = 255 };
            ThemeWhite.ScrollBacground = new Color() { A = 255, R = 255, G = 255, B = 255 };
            // Black at A = 215 (about 84 percent). Every other theme uses white here, except
            // Eclipse, which uses dark grey.
            ThemeWhite.ScrollNonSelectedAreaColor = new Color() { A = 215, R = 0, G = 0, B = 0 };

            ThemeWhite.ModifierColor = new Color() { A = 255, R = 30, G = 30, B = 30 };


            // One light blue (141, 211, 252) serves for down bodies, down wicks, the axis label
            // background and, at A = 105 (about 41 percent), the scroll area. The background is
            // dark navy 12, 17, 63, which ScrollBacground repeats.
            Theme ThemeStorm = new Theme();
            ThemeStorm.UpCandleBody = new Color() { A = 255, R = 255, G = 255, B = 255 };
            ThemeStorm.DownCandleBody = new Color() { A = 255, R = 141, G = 211, B = 252 };
            ThemeStorm.UpCandleWick = new Color() { A = 255, R = 255, G = 255, B = 255 };
            ThemeStorm.DownCandleWick = new Color() { A = 255, R = 141, G = 211, B = 252 };
            ThemeStorm.SeriesListColor = new Color() { A = 255, R = 255, G = 176, B = 80 };
            ThemeStorm.PriceSeriesOHLCLabel = new Color() { A = 255, R = 255, G = 255, B = 255 };
            ThemeStorm.ChartBackground = new Color() { A = 255, R = 12, G = 17, B = 63 };
            ThemeStorm.ChartForeground = new Color() { A = 255, R = 9, G = 10, B = 45 };
            ThemeStorm.PriceSeriesColor = new Color() { A = 205, R = 138, G = 211, B = 255 };
            ThemeStorm.MinorGridColor = new Color() { A = 57, R = 186, G = 204, B = 214 };
            ThemeStorm.MajorGridColor = new Color() { A = 115, R = 203, G = 217, B = 229 };

            ThemeStorm.AxisLabelStroke = Colors.Black;
            ThemeStorm.AxisLabelBackground = new Color() { A = 255, R = 141, G = 211, B = 252 };
            ThemeStorm.AxisTextColor = new Color() { A = 255, R = 255, G = 255, B = 255 };

            ThemeStorm.ScrollSeriesColor = new Color() { A = 255, R = 255, G = 255, B = 255 };
            ThemeStorm.ScrollAreaColor = new Color() { A = 105, R = 141, G = 211, B = 252 };
            ThemeStorm.ScrollBacground = new Color() { A = 255, R = 12, G = 17, B = 63 };
            ThemeStorm.ScrollNonSelectedAreaColor = new Color() { A = 142, R = 255, G = 255, B = 255 };

            ThemeStorm.ModifierColor = new Color() { A = 255, R = 255, G = 255, B = 255 };


            // Orange up candles and teal down candles, each wick darker than its body. Most other
            // colours copy Autumn, as noted there.
            Theme ThemeNorthern = new Theme();
            ThemeNorthern.UpCandleBody = new Color() { A = 255, R = 247, G = 141, B = 0 };
            ThemeNorthern.DownCandleBody = new Color() { A = 255, R = 81, G = 168, B = 175 };
            ThemeNorthern.UpCandleWick = new Color() { A = 255, R = 201, G = 79, B = 0 };
            ThemeNorthern.DownCandleWick = new Color() { A = 255, R = 53, G = 113, B = 124 };
            ThemeNorthern.SeriesListColor = Colors.Black;
            ThemeNorthern.PriceSeriesOHLCLabel = new Color() { A = 255, R = 58, G = 30, B = 35 };
            ThemeNorthern.ChartBackground = new Color() { A = 255, R = 216, G = 216, B = 216 };
            ThemeNorthern.ChartForeground = new Color() { A = 255, R = 216, G = 216, B = 216 };
            ThemeNorthern.PriceSeriesColor = new Color() { A = 189, R = 239, G = 125, B = 27 };
            ThemeNorthern.MinorGridColor = new Color() { A = 107, R = 150, G = 150, B = 150 };
            ThemeNorthern.MajorGridColor = new Color() { A = 125, R = 122, G = 122, B = 122 };

            ThemeNorthern.AxisLabelStroke = Colors.Black;
            ThemeNorthern.AxisLabelBackground = new Color() { A = 255, R = 239, G = 125, B = 27 };
            ThemeNorthern.AxisTextColor = Colors.Black;

            ThemeNorthern.ScrollSeriesColor = new Color() { A = 255, R = 165, G = 165, B = 165 };
            ThemeNorthern.ScrollAreaColor = new Color() { A = 154, R = 229, G = 147, B = 86 };
            ThemeNorthern.ScrollBacground = new Color() { A = 255, R = 209, G = 209, B = 209 };
            ThemeNorthern.ScrollNonSelectedAreaColor = new Color() { A = 142, R = 255, G = 255, B = 255 };

            ThemeNorthern.ModifierColor = new Color() { A = 255, R = 30, G = 30, B = 30 };



            // Mid blue background (117, 155, 175) with a slightly darker foreground (99, 136,
            // 160), which ScrollBacground repeats. Like several others, this theme is registered
            // under a key unrelated to its variable name.
            Theme ThemeMorning = new Theme();
            ThemeMorning.UpCandleBody = new Color() { A = 255, R = 255, G = 250, B = 206 };
            ThemeMorning.DownCandleBody = new Color() { A = 255, R = 29, G = 54, B = 79 };
            ThemeMorning.UpCandleWick = new Color() { A = 255, R = 255, G = 251, B = 234 };
            ThemeMorning.DownCandleWick = new Color() { A = 255, R = 24, G = 45, B = 66 };
            ThemeMorning.SeriesListColor = new Color() { A = 255, R = 255, G = 197, B = 80 };
            ThemeMorning.PriceSeriesOHLCLabel = new Color() { A = 255, R = 255, G = 223, B = 56 };
            ThemeMorning.ChartBackground = new Color() { A = 255, R = 117, G = 155, B = 175 };
            ThemeMorning.ChartForeground = new Color() { A = 255, R = 99, G = 136, B = 160 };
            ThemeMorning.PriceSeriesColor = new Color() { A = 204, R = 255, G = 234, B = 197 };
            ThemeMorning.MinorGridColor = new Color() { A = 57, R = 47, G = 73, B = 73 };
            ThemeMorning.MajorGridColor = new Color() { A = 115, R = 77, G = 96, B = 102 };

            ThemeMorning.AxisLabelStroke = Colors.Black;
            ThemeMorning.AxisLabelBackground = new Color() { A = 255, R = 255, G = 243, B = 216 };
            ThemeMorning.AxisTextColor = new Color() { A = 255, R = 255, G = 255, B = 255 };

            ThemeMorning.ScrollSeriesColor = new Color() { A = 255, R = 255, G = 214, B = 108 };
            ThemeMorning.ScrollAreaColor = new Color() { A = 175, R = 255, G = 245, B = 161 };
            ThemeMorning.ScrollBacground = new Color() { A = 255, R = 99, G = 136, B = 160 };
            ThemeMorning.ScrollNonSelectedAreaColor = new Color() { A = 142, R = 255, G = 255, B = 255 };

            ThemeMorning.ModifierColor = new Color() { A = 255, R = 255, G = 255, B = 255 };



            // One teal (96, 143, 147) serves for the up body, the up wick and, at A = 190, the
            // scroll area. That scroll area value is identical to Snow's.
            Theme ThemeSahara = new Theme();
            ThemeSahara.UpCandleBody = new Color() { A = 255, R = 96, G = 143, B = 147 };
            ThemeSahara.DownCandleBody = new Color() { A = 255, R = 140, G = 91, B = 87 };
            ThemeSahara.UpCandleWick = new Color() { A = 255, R = 96, G = 143, B = 147 };
            ThemeSahara.DownCandleWick = new Color() { A = 255, R = 140, G = 95, B = 85 };
            ThemeSahara.SeriesListColor = new Color() { A = 255, R = 51, G = 80, B = 94 };
            ThemeSahara.PriceSeriesOHLCLabel = new Color() { A = 255, R = 140, G = 91, B = 87 };
            ThemeSahara.ChartBackground = new Color() { A = 255, R = 255, G = 255, B = 209 };
            ThemeSahara.ChartForeground = new Color() { A = 255, R = 210, G = 221, B = 197 };
            // At A = 133, about 52 percent opaque (133 / 255), this is the most transparent
            // PriceSeriesColor of the eleven themes.
            ThemeSahara.PriceSeriesColor = new Color() { A = 133, R = 140, G = 95, B = 85 };
            ThemeSahara.MinorGridColor = new Color() { A = 57, R = 78, G = 107, B = 107 };
            ThemeSahara.MajorGridColor = new Color() { A = 115, R = 114, G = 135, B = 142 };

            ThemeSahara.AxisLabelStroke = Colors.Black;
            ThemeSahara.AxisLabelBackground = new Color() { A = 255, R = 219, G = 135, B = 117 };
            ThemeSahara.AxisTextColor = new Color() { A = 255, R = 0, G = 0, B = 0 };

            ThemeSahara.ScrollSeriesColor = new Color() { A = 255, R = 255, G = 128, B = 104 };
            ThemeSahara.ScrollAreaColor = new Color() { A = 190, R = 96, G = 143, B = 147 };
            ThemeSahara.ScrollBacground = new Color() { A = 255, R = 255, G = 255, B = 209 };
            ThemeSahara.ScrollNonSelectedAreaColor = new Color() { A = 142, R = 255, G = 255, B = 255 };

            ThemeSahara.ModifierColor = new Color() { A = 255, R = 30, G = 30, B = 30 };





            // Each of the eleven themes is added exactly once under a distinct key, and the keys
            // do not follow the variable names. This list is the only place that ties names to
            // themes. Add throws ArgumentException for a key already present, which inside this
            // constructor would make the whole type fail to initialize.
            ThemeDictionary.Add("Классика", ThemeAurora);
            ThemeDictionary.Add("Контрастный черный", ThemeSnow);
            ThemeDictionary.Add("Контрастный белый", ThemeWhite);
            ThemeDictionary.Add("Молния", ThemeLightning);
            ThemeDictionary.Add("Осеннее утро", ThemeAutumn);
            ThemeDictionary.Add("Северное сияние", ThemeNorthern);
            ThemeDictionary.Add("Ночной берег", ThemeMorning);
            ThemeDictionary.Add("Сахара", ThemeSahara);

            // Code that stores a chosen theme name must keep one of these key strings exactly,
            // since GetTheme matches ordinally and has no fallback.
            ThemeDictionary.Add("Шторм", ThemeStorm);
            ThemeDictionary.Add("Ночные огни", ThemeNight);
            ThemeDictionary.Add("Затмение", ThemeEclipse);

        }
    }
}
