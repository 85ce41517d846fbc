/*
 * Builds the chart's small reusable visuals: arrow and circle markers parsed from inline XAML path
 * markup, a scatter-point ellipse ControlTemplate sized from a line thickness, and toolbar Images
 * loaded from PNG resources in the assembly. Every method creates a new object on each call. This
 * lets callers place the results in different parents, since a WPF element can have only one
 * visual parent.
 */
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;
using System.Xml;
using System.IO;
using System.Windows.Controls;
using System;
using Path = System.Windows.Shapes.Path;

namespace PelleTo
{
	static class TemplateFactory
	{
		public static Path BuyArrowTemplate()
		{
			// XamlReader.Load parses the markup on every call, which is what yields a separate
			// Path each time. The xmlns attribute lets the parser resolve Path, and a markup error
			// surfaces only at run time as a XamlParseException.
			Path path = (Path)System.Windows.Markup.XamlReader.Load(XmlReader.Create(new StringReader(
			@"<Path Data='M 0,0 L -10,10 L 0,7 L 10,10 Z' Fill='#77FF77' Stroke='#000000' StrokeThickness='1' xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'/>".ToString()))); 
			return path;
		}

		public static Path SellArrowTemplate()
		{
			Path path = (Path)System.Windows.Markup.XamlReader.Load(XmlReader.Create(new StringReader(
			@"<Path Data='M 0,0 L -10,-10 L 0,-7 L 10,-10 Z' Fill='#FF7777' Stroke='#000000' StrokeThickness='1' xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'/>".ToString()))); 
			path.VerticalAlignment = VerticalAlignment.Top;
			path.HorizontalAlignment = HorizontalAlignment.Center;
			return path;
		}

		public static Path UpArrowTemplate()
		{
			Path path = (Path)System.Windows.Markup.XamlReader.Load(XmlReader.Create(new StringReader(
			@"<Path Data='M 0,-10 L -9,0 L -4,0 L -4,10 L 4,10 L 4,0 L 9,0 Z' Fill='#FF1CB61C' Stroke='#FF00B400' StrokeThickness='1' xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'/>".ToString()))); 
			path.DataContext = "UP"; return path;
		}

		public static Path RolloverCircle()
		{
			// The arc starts at (-4,0) and ends a hair away from that point, with the large-arc
			// flag set, so it draws a near-complete circle of radius 4. An arc whose start and end
			// points coincide is not drawn, hence the -0.0001 offset.
			Path path = (Path)System.Windows.Markup.XamlReader.Load(XmlReader.Create(new StringReader(
			@"<Path Data='M -4,0 A 4,4 0 1 0 -4, -0.0001 Z' Fill='#961CB61C' Stroke='#96303030' StrokeThickness='1' xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'/>".ToString())));
			return path;
		}

		public static Path DownArrowTemplate()
		{
			Path path = (Path)System.Windows.Markup.XamlReader.Load(XmlReader.Create(new StringReader(
			@"<Path Data='M 0,10 L 9,0 L 4,0 L 4,-10 L -4,-10 L -4,0 L -9,0 Z' Fill='#FFD34A27' Stroke='#FFE2011A' StrokeThickness='1' xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'/>".ToString()))); 
			path.VerticalAlignment = VerticalAlignment.Top;			
			path.HorizontalAlignment = HorizontalAlignment.Center;
			return path;
		}

		/// <summary>
		/// Width and height are 1.5 × thickness + 1, so thickness 2 gives a 4 × 4 ellipse, and the
		/// outline is drawn at the full thickness. Fill and stroke get separate brushes of the same
		/// colour. The factory only describes the element; WPF creates a new Ellipse for each
		/// control the template is applied to.
		/// </summary>
		public static ControlTemplate ScatterEllipseTemplate(double thickness, Color color)
		{
			ControlTemplate template = new ControlTemplate();
			FrameworkElementFactory factory = new FrameworkElementFactory(typeof(Ellipse));
			factory.SetValue(FrameworkElement.HeightProperty, 1.5 * thickness + 1);
			factory.SetValue(FrameworkElement.WidthProperty, 1.5 * thickness + 1);
			factory.SetValue(Shape.FillProperty, new SolidColorBrush(color));
			factory.SetValue(Shape.StrokeProperty, new SolidColorBrush(color));
			factory.SetValue(Shape.StrokeThicknessProperty, thickness);
			template.VisualTree = factory;
            return template;
		}

		/// <summary>
		/// Pack URIs point to resources compiled into the PelleTo assembly; renaming or moving a
		/// PNG breaks only at run time.
		/// </summary>
		public static Image HideGraphIcon()
		{
			Image image = new Image();
			image.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelleTo;component/Resources/icons_sysano_hide_graph.png", UriKind.Relative));
			// Stretch.Fill scales the bitmap to whatever size the Image is given, without keeping
			// its aspect ratio.
			image.Stretch = System.Windows.Media.Stretch.Fill;
			return image;
		}
		public static Image ShowGraphIcon()
		{
			Image image = new Image();
			image.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelleTo;component/Resources/icons_sysano_show_graph.png", UriKind.Relative));
			image.Stretch = System.Windows.Media.Stretch.Fill;
			return image;
		}

		public static Image HideIndicatorListIcon()
		{
			Image image = new Image();
			image.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelleTo;component/Resources/icons_sysano_show_indicator_list.png", UriKind.Relative));
			image.Stretch = System.Windows.Media.Stretch.Fill;
			return image;
		}

		public static Image ShowIndicatorListIcon()
		{
			Image image = new Image();
			image.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelleTo;component/Resources/icons_sysano_hide_indicator_list.png", UriKind.Relative));
			image.Stretch = System.Windows.Media.Stretch.Fill;
			return image;
		}

		public static Image RemoveGraphIcon()
		{
			Image image = new Image();
			image.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelleTo;component/Resources/icons_sysano_remove_graph.png", UriKind.Relative));
			image.Stretch = System.Windows.Media.Stretch.Fill;
			return image;
		}

		public static Image ShowGraphOptionsIcon()
		{
			Image image = new Image();
			image.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelleTo;component/Resources/icons_sysano_graph_options.png", UriKind.Relative));
			image.Stretch = System.Windows.Media.Stretch.Fill;
			return image;
		}
	}
}
