/*
 * Builds a Theme from eighteen color pickers, hands it to ThemeCreated subscribers, and can save
 * the last built theme as XML. The selectedTheme field links the two button handlers: the build
 * handler must run before the save handler has anything to write, and later saves write the most
 * recent build.
 */
namespace PelleTo{
	public partial class ThemeCreaterWindow{
		public event OnThemeCreated ThemeCreated;

		public ThemeCreaterWindow(){
			InitializeComponent();
		}

		/// <summary>
		/// Stays null until the first build click, and each build click replaces it with a new
		/// Theme.
		/// </summary>
		private Theme selectedTheme;
		private void button1_Click(object sender, System.Windows.RoutedEventArgs e){
			this.selectedTheme = new Theme();

			selectedTheme.AxisLabelBackground        = this.AxisLabelBackground.SelectedColor;
			selectedTheme.AxisLabelStroke            = this.AxisLabelStroke.SelectedColor;
			selectedTheme.AxisTextColor              = this.AxisTextColor.SelectedColor;
			selectedTheme.ChartBackground            = this.ChartBackgroundColor.SelectedColor;
			selectedTheme.ChartForeground            = this.ChartForegroundColor.SelectedColor;
			selectedTheme.DownCandleBody             = this.DownCandleBodyColor.SelectedColor;
			selectedTheme.DownCandleWick             = this.DownCandleWickColor.SelectedColor;
			selectedTheme.MajorGridColor             = this.MajorGridColor.SelectedColor;
			selectedTheme.MinorGridColor             = this.MinorGridColor.SelectedColor;
			selectedTheme.PriceSeriesOHLCLabel       = this.PriceSeriesOHLCLabel.SelectedColor;
			selectedTheme.SeriesListColor            = this.SeriesListColor.SelectedColor;
			selectedTheme.PriceSeriesColor           = this.PriceSeriesColor.SelectedColor;
			selectedTheme.UpCandleBody               = this.UpCandleBodyColor.SelectedColor;
			selectedTheme.UpCandleWick               = this.UpCandleWickColor.SelectedColor;
			selectedTheme.ScrollAreaColor            = this.ScrollAreaColor.SelectedColor;
			selectedTheme.ScrollBacground            = this.ScrollBacground.SelectedColor;
			selectedTheme.ScrollNonSelectedAreaColor = this.ScrollNonSelectedAreaColor.SelectedColor;
			selectedTheme.ScrollSeriesColor          = this.ScrollSeriesColor.SelectedColor;

			// An event with no subscribers is null, so invoking it without this check would throw.
			if (this.ThemeCreated != null){
				this.ThemeCreated.Invoke(this.selectedTheme);
			}
		}

		private void button2_Click(object sender, System.Windows.RoutedEventArgs e){
			// Saving before any build click does nothing.
			if (this.selectedTheme == null){
				return;
			}
			// The text box text gets ".xml" appended, so "dark" becomes dark.xml, relative to the
			// current directory, and an existing file is overwritten.
			using (var file = new System.IO.StreamWriter(this.textBox1.Text + ".xml")){
				file.Write(this.selectedTheme.Seriealize());
			}
		}
	}
}
