/*
 * Converts chart annotations to and from a flat, serializable record so they can be stored and
 * rebuilt on a chart surface. FromChartAnnotation reads an annotation's kind, coordinates and
 * styling into the properties, turning X category indices into dates through the X axis.
 * GetChartAnnotation reverses this: it creates the annotation class by name from AnnotationType
 * and maps the dates back to indices. CloneAnnotation and GetClone form a second pair that keeps
 * raw X indices instead of dates, and GetClone shifts the copy by two indices and scales its Y by
 * 0.999. Styling is copied per annotation class, brushes are reduced to single colours, and the
 * direction of a custom annotation's arrow is kept as a flag.
 */
using System;
using System.Windows.Media;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Visuals.Annotations;
using Abt.Controls.SciChart.Visuals.CustomModifiers;
using Abt.Controls.SciChart.Visuals;
using System.Xml.Serialization;
using System.Windows.Shapes;
using Abt.Controls.SciChart.Numerics.CoordinateCalculators;
using System.Reflection;
using Abt.Controls.SciChart.Model;
using System.Windows;


namespace PelleTo
{
    /// <summary>
    /// The Serializable attribute, the public settable members and the parameterless constructor
    /// let the record be persisted; it holds only values, never a live chart object.
    /// </summary>
    [Serializable]
    public class AnnotationElement
    {
        /// <summary>
        /// Name of the annotation class without its namespace. GetChartAnnotation and GetClone
        /// build a type name from it, so each enum member must match a class name in the
        /// annotations namespace exactly, including case.
        /// </summary>
        public AnnotationsType AnnotationType { get; set; }
        /// <summary>
        /// Dates of the two X ends. FromChartAnnotation fills them from category indices, and
        /// GetChartAnnotation turns them back into indices; a null value makes that conversion
        /// fail.
        /// </summary>
        public DateTime? X1 { get; set; }
        public DateTime? X2 { get; set; }
        /// <summary>
        /// Raw category indices used only by the clone pair: CloneAnnotation fills them and
        /// GetClone reads them, with no date conversion in between.
        /// </summary>
        public int X1Int { get; set; }
        public int X2Int { get; set; }
        /// <summary>
        /// Y values as stored on the chart. FromChartAnnotation and CloneAnnotation leave Y2
        /// unchanged when the source has none, so it stays null on a fresh record.
        /// </summary>
        public double? Y1 { get; set; }
        public double? Y2 { get; set; }
        /// <summary>
        /// Label format copied to and from horizontal and vertical line annotations only.
        /// </summary>
        public string LabelTextFormatting { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// A public field rather than a property, true by default; only custom annotations use it,
        /// to choose between the up and down arrow templates.
        /// </summary>
        public bool UpArrow = true;
        public string YAxisId { get; set; }
        /// <summary>
        /// Colours are kept as Colour values and converted to and from WPF Color through that
        /// type's conversions; on rebuild each becomes a new SolidColorBrush.
        /// </summary>
        public Colour Background { get; set; }
        public Colour Foreground { get; set; }
        public Colour BorderBrush { get; set; }
        public Colour Stroke { get; set; }
        /// <summary>
        /// Border thickness, assigned directly to and from the annotations' BorderThickness.
        /// </summary>
        public SThickness Thickness { get; set; }
        /// <summary>
        /// A shared value: the stroke width for line annotations, but the font size for text
        /// annotations.
        /// </summary>
        public double StrokeThickness { get; set; }
        public bool ShowLabel { get; set; }
        public LabelPlacement LabelPlacement { get; set; }
        public System.Windows.HorizontalAlignment HorizontalAlignment { get; set; }
        public System.Windows.VerticalAlignment VerticalAlignment { get; set; }

        /// <summary>
        /// The serializers need this parameterless constructor. It leaves every property at its
        /// default, so AnnotationType holds the enum's first member until something sets it.
        /// </summary>
        public AnnotationElement()
        {

        }

        /// <summary>
        /// Fills the record from a live annotation right away. It throws NotSupportedException when
        /// the annotation's class has no AnnotationsType member, and it needs the annotation
        /// attached to a surface.
        /// </summary>
        public AnnotationElement(IAnnotation sciChartAnnotation)
        {
            FromChartAnnotation(sciChartAnnotation);
        }

        /// <summary>
        /// Rebuilds a live annotation for the given surface from the stored record. Stored dates
        /// are mapped to X indices through the surface's X axis, and the styling the record holds
        /// for that annotation class is applied.
        /// </summary>
        public IAnnotation GetChartAnnotation(SciChartSurface chartControl)
        {
            IAnnotation annotation = null;

            // The annotation classes are looked up in the assembly that holds ChartDataObject,
            // named with its version: for a major version M and a minor version N, the assembly
            // name after the comma ends in .M.N.
            var version = Assembly.GetAssembly(typeof(ChartDataObject)).GetName().Version;
            // For AnnotationType BoxAnnotation the type name is
            // Abt.Controls.SciChart.Visuals.Annotations.BoxAnnotation. Type.GetType returns null
            // when it finds no such type, and then no annotation is created in the block below.
            var annotationType = Type.GetType("Abt.Controls.SciChart.Visuals.Annotations." + AnnotationType + ", Abt.Controls.SciChart.Wpf." + version.Major + "." + version.Minor);
            if (annotationType != null)
            {
                // The explicit cast requires a category coordinate calculator on the X axis. Any
                // other calculator type throws here, outside the try below.
                ICategoryCoordinateCalculator calc = (ICategoryCoordinateCalculator)chartControl.XAxis.GetCurrentCoordinateCalculator();
                // Created with its parameterless constructor; every setting comes from the record
                // below.
                annotation = (IAnnotation)Activator.CreateInstance(annotationType);
                // Any failure while setting coordinates is swallowed, and the steps after the
                // failing one are skipped. A null X1 therefore leaves both X and both Y values
                // unset, while the styling below is still applied.
                try
                {
                    // Without a calculator, both ends are placed at index 0.
                    if (calc == null)
                    {
                        annotation.X1 = 0;
                        annotation.X2 = 0;
                    }
                    else
                    {
                        // Dates become category indices, the X unit the annotation uses on this
                        // axis.
                        annotation.X1 = (IComparable)(calc.TransformDataToIndex((DateTime)X1));
                        annotation.X2 = (IComparable)(calc.TransformDataToIndex((DateTime)X2));
                    }
                    // The nullable doubles are boxed, so a null Y stays null on the annotation.
                    annotation.Y1 = (IComparable)Y1;
                    annotation.Y2 = (IComparable)Y2;
                }
                catch
                {
                }
                // These checks are separate ifs, not else-ifs, so an annotation that is an
                // instance of several of these classes runs each matching block in turn, and later
                // blocks overwrite shared properties. Text annotations take StrokeThickness as
                // their font size.
                if (annotation is TextAnnotation)
                {
                    (annotation as TextAnnotation).Text = Text;
                    (annotation as TextAnnotation).FontSize = StrokeThickness;
                    (annotation as TextAnnotation).Foreground = new SolidColorBrush((System.Windows.Media.Color)Foreground);
                }
                // Line annotations take all five line style values, each colour wrapped in a new
                // solid brush.
                if (annotation is LineAnnotation)
                {
                    (annotation as LineAnnotation).Background = new SolidColorBrush((System.Windows.Media.Color)Background);
                    (annotation as LineAnnotation).BorderThickness = Thickness;
                    (annotation as LineAnnotation).Foreground = new SolidColorBrush((System.Windows.Media.Color)Foreground);
                    (annotation as LineAnnotation).Stroke = new SolidColorBrush((System.Windows.Media.Color)Stroke);
                    (annotation as LineAnnotation).StrokeThickness = StrokeThickness;
                }
                // Arrow lines get only the background, border thickness and foreground; no stroke
                // is set here.
                if (annotation is LineArrowAnnotation)
                {
                    (annotation as LineArrowAnnotation).Background = new SolidColorBrush((System.Windows.Media.Color)Background);
                    (annotation as LineArrowAnnotation).BorderThickness = Thickness;
                    (annotation as LineArrowAnnotation).Foreground = new SolidColorBrush((System.Windows.Media.Color)Foreground);
                }

                // Boxes use BorderBrush for their outline and take no stroke values.
                if (annotation is BoxAnnotation)
                {
                    (annotation as BoxAnnotation).Background = new SolidColorBrush((System.Windows.Media.Color)Background);
                    (annotation as BoxAnnotation).Foreground = new SolidColorBrush((System.Windows.Media.Color)Foreground);
                    (annotation as BoxAnnotation).BorderThickness = Thickness;
                    (annotation as BoxAnnotation).BorderBrush = new SolidColorBrush((System.Windows.Media.Color)BorderBrush);
                }

                // Horizontal lines also carry label settings. HorizontalAlignment is stored for
                // these, and VerticalAlignment for vertical lines.
                if (annotation is HorizontalLineAnnotation)
                {
                    (annotation as HorizontalLineAnnotation).Background = new SolidColorBrush((System.Windows.Media.Color)Background);
                    (annotation as HorizontalLineAnnotation).BorderThickness = Thickness;
                    (annotation as HorizontalLineAnnotation).BorderBrush = new SolidColorBrush((System.Windows.Media.Color)BorderBrush);
                    (annotation as HorizontalLineAnnotation).Stroke = new SolidColorBrush((System.Windows.Media.Color)Stroke);
                    (annotation as HorizontalLineAnnotation).StrokeThickness = StrokeThickness;
                    (annotation as HorizontalLineAnnotation).ShowLabel = ShowLabel;
                    (annotation as HorizontalLineAnnotation).LabelPlacement = LabelPlacement;
                    (annotation as HorizontalLineAnnotation).HorizontalAlignment = HorizontalAlignment;
                    (annotation as HorizontalLineAnnotation).LabelTextFormatting = LabelTextFormatting;
                }

                // Mirrors the horizontal block, but sets VerticalAlignment instead of
                // HorizontalAlignment.
                if (annotation is VerticalLineAnnotation)
                {
                    (annotation as VerticalLineAnnotation).Background = new SolidColorBrush((System.Windows.Media.Color)Background);
                    (annotation as VerticalLineAnnotation).BorderThickness = Thickness;
                    (annotation as VerticalLineAnnotation).BorderBrush = new SolidColorBrush((System.Windows.Media.Color)BorderBrush);
                    (annotation as VerticalLineAnnotation).Stroke = new SolidColorBrush((System.Windows.Media.Color)Stroke);
                    (annotation as VerticalLineAnnotation).StrokeThickness = StrokeThickness;
                    (annotation as VerticalLineAnnotation).ShowLabel = ShowLabel;
                    (annotation as VerticalLineAnnotation).LabelPlacement = LabelPlacement;
                    (annotation as VerticalLineAnnotation).VerticalAlignment = VerticalAlignment;
                    (annotation as VerticalLineAnnotation).LabelTextFormatting = LabelTextFormatting;
                }

                // Custom annotations are rebuilt as arrows from the templates. The up arrow is
                // tagged with DataContext "UP" so FromChartAnnotation and CloneAnnotation can
                // recognize it later; the down arrow carries no tag.
                if (annotation is CustomAnnotation)
                {
                    if (UpArrow)
                    {
                        Path arrow = new Path();
                        arrow = TemplateFactory.UpArrowTemplate();
                        arrow.DataContext = "UP";
                        (annotation as CustomAnnotation).Content = arrow;
                    }
                    else
                    {
                        Path arrow = new Path();
                        arrow = TemplateFactory.DownArrowTemplate();
                        (annotation as CustomAnnotation).Content = arrow;
                    }

                }
            }
            annotation.IsEditable = true;

            return annotation;
        }

        /// <summary>
        /// Reads a live annotation into this record. The annotation must be attached to a surface
        /// whose X axis has a category calculator, because its X indices are converted to dates.
        /// </summary>
        public void FromChartAnnotation(IAnnotation sciChartAnnotation)
        {
            // The class name is the text after the last dot:
            // Abt.Controls.SciChart.Visuals.Annotations.BoxAnnotation gives BoxAnnotation, which
            // is then parsed ignoring case.
            var fullTypeName = sciChartAnnotation.GetType().ToString();
            var typeName = fullTypeName.Substring(fullTypeName.LastIndexOf('.') + 1);
            ICategoryCoordinateCalculator coordCalculator = (ICategoryCoordinateCalculator)sciChartAnnotation.ParentSurface.XAxis.GetCurrentCoordinateCalculator();
            // An unknown class throws NotSupportedException before any property of the record
            // changes.
            if (Enum.TryParse(typeName, true, out AnnotationsType convertedEnum))
            {
                AnnotationType = convertedEnum;
                coordCalculator.TransformIndexToData(Convert.ToInt32(sciChartAnnotation.X1));
                // Convert.ToInt32 accepts whatever numeric type the annotation holds for X; the
                // index is then mapped to the date of that category.
                X1 = coordCalculator.TransformIndexToData(Convert.ToInt32(sciChartAnnotation.X1));
                X2 = coordCalculator.TransformIndexToData(Convert.ToInt32(sciChartAnnotation.X2));
                // The cast unboxes, so Y1 must be a boxed double. Y2 is copied only when present;
                // otherwise the record keeps its previous Y2.
                Y1 = (double)sciChartAnnotation.Y1;
                if (sciChartAnnotation.Y2 != null)
                {
                    Y2 = (double)sciChartAnnotation.Y2;
                }

                YAxisId = sciChartAnnotation.YAxisId;
            }
            else
            {
                throw new NotSupportedException();
            }

            // Style copying mirrors GetChartAnnotation class by class, so the font size of a text
            // annotation goes into StrokeThickness.
            if (sciChartAnnotation is TextAnnotation)
            {
                Text = (sciChartAnnotation as TextAnnotation).Text;
                StrokeThickness = (sciChartAnnotation as TextAnnotation).FontSize;
                // Colours are read only from solid brushes; any other brush leaves the stored
                // colour as it was.
                if ((sciChartAnnotation as TextAnnotation).Foreground is SolidColorBrush)
                {
                    Foreground = ((sciChartAnnotation as TextAnnotation).Foreground as SolidColorBrush).Color;
                }
            }
            // Line annotations supply all five line style values that GetChartAnnotation writes
            // back.
            if (sciChartAnnotation is LineAnnotation)
            {
                if ((sciChartAnnotation as LineAnnotation).Background is SolidColorBrush)
                {
                    Background = ((sciChartAnnotation as LineAnnotation).Background as SolidColorBrush).Color;
                }
                Thickness = (sciChartAnnotation as LineAnnotation).BorderThickness;
                if ((sciChartAnnotation as LineAnnotation).Foreground is SolidColorBrush)
                {
                    Foreground = ((sciChartAnnotation as LineAnnotation).Foreground as SolidColorBrush).Color;
                }
                if ((sciChartAnnotation as LineAnnotation).Stroke is SolidColorBrush)
                {
                    Stroke = ((sciChartAnnotation as LineAnnotation).Stroke as SolidColorBrush).Color;
                }
                StrokeThickness = (sciChartAnnotation as LineAnnotation).StrokeThickness;
            }
            // Arrow lines keep only the background, border thickness and foreground, matching what
            // GetChartAnnotation sets for them.
            if (sciChartAnnotation is LineArrowAnnotation)
            {
                if ((sciChartAnnotation as LineArrowAnnotation).Background is SolidColorBrush)
                {
                    Background = ((sciChartAnnotation as LineArrowAnnotation).Background as SolidColorBrush).Color;
                }
                Thickness = (sciChartAnnotation as LineArrowAnnotation).BorderThickness;
                if ((sciChartAnnotation as LineArrowAnnotation).Foreground is SolidColorBrush)
                {
                    Foreground = ((sciChartAnnotation as LineArrowAnnotation).Foreground as SolidColorBrush).Color;
                }
            }
            // Boxes contribute their outline colour through BorderBrush and no stroke values.
            if (sciChartAnnotation is BoxAnnotation)
            {
                if ((sciChartAnnotation as BoxAnnotation).Background is SolidColorBrush)
                {
                    Background = ((sciChartAnnotation as BoxAnnotation).Background as SolidColorBrush).Color;
                }
                Thickness = (sciChartAnnotation as BoxAnnotation).BorderThickness;
                if ((sciChartAnnotation as BoxAnnotation).Foreground is SolidColorBrush)
                {
                    Foreground = ((sciChartAnnotation as BoxAnnotation).Foreground as SolidColorBrush).Color;
                }
                if ((sciChartAnnotation as BoxAnnotation).BorderBrush is SolidColorBrush)
                {
                    BorderBrush = ((sciChartAnnotation as BoxAnnotation).BorderBrush as SolidColorBrush).Color;
                }
            }
            // Horizontal lines add the label settings and their HorizontalAlignment.
            if (sciChartAnnotation is HorizontalLineAnnotation)
            {
                if ((sciChartAnnotation as HorizontalLineAnnotation).Background is SolidColorBrush)
                {
                    Background = ((sciChartAnnotation as HorizontalLineAnnotation).Background as SolidColorBrush).Color;
                }
                if ((sciChartAnnotation as HorizontalLineAnnotation).BorderBrush is SolidColorBrush)
                {
                    BorderBrush = ((sciChartAnnotation as HorizontalLineAnnotation).BorderBrush as SolidColorBrush).Color;
                }
                if ((sciChartAnnotation as HorizontalLineAnnotation).Stroke is SolidColorBrush)
                {
                    Stroke = ((sciChartAnnotation as HorizontalLineAnnotation).Stroke as SolidColorBrush).Color;
                }
                Thickness = (sciChartAnnotation as HorizontalLineAnnotation).BorderThickness;
                StrokeThickness = (sciChartAnnotation as HorizontalLineAnnotation).StrokeThickness;
                ShowLabel = (sciChartAnnotation as HorizontalLineAnnotation).ShowLabel;
                LabelTextFormatting = (sciChartAnnotation as HorizontalLineAnnotation).LabelTextFormatting;
                LabelPlacement = (sciChartAnnotation as HorizontalLineAnnotation).LabelPlacement;
                HorizontalAlignment = (sciChartAnnotation as HorizontalLineAnnotation).HorizontalAlignment;
            }

            // Vertical lines add the same label settings, with VerticalAlignment in place of
            // HorizontalAlignment.
            if (sciChartAnnotation is VerticalLineAnnotation)
            {
                if ((sciChartAnnotation as VerticalLineAnnotation).Background is SolidColorBrush)
                {
                    Background = ((sciChartAnnotation as VerticalLineAnnotation).Background as SolidColorBrush).Color;
                }
                if ((sciChartAnnotation as VerticalLineAnnotation).BorderBrush is SolidColorBrush)
                {
                    BorderBrush = ((sciChartAnnotation as VerticalLineAnnotation).BorderBrush as SolidColorBrush).Color;
                }
                if ((sciChartAnnotation as VerticalLineAnnotation).Stroke is SolidColorBrush)
                {
                    Stroke = ((sciChartAnnotation as VerticalLineAnnotation).Stroke as SolidColorBrush).Color;
                }
                Thickness = (sciChartAnnotation as VerticalLineAnnotation).BorderThickness;
                StrokeThickness = (sciChartAnnotation as VerticalLineAnnotation).StrokeThickness;
                ShowLabel = (sciChartAnnotation as VerticalLineAnnotation).ShowLabel;
                LabelPlacement = (sciChartAnnotation as VerticalLineAnnotation).LabelPlacement;
                VerticalAlignment = (sciChartAnnotation as VerticalLineAnnotation).VerticalAlignment;
                LabelTextFormatting = (sciChartAnnotation as VerticalLineAnnotation).LabelTextFormatting;
            }

            // The arrow direction is read back from the tag set when the arrow was built in
            // GetChartAnnotation or GetClone.
            if (sciChartAnnotation is CustomAnnotation)
            {
                Path arrow = (sciChartAnnotation as CustomAnnotation).Content as Path;
                // The cast to object makes this a reference comparison. It matches because the
                // literal "UP" here and where the tag is set is the same interned string. Any
                // other DataContext, including none, counts as a down arrow.
                if (arrow.DataContext == (object)"UP")
                {
                    UpArrow = true;
                }
                else
                {
                    UpArrow = false;
                }
            }
        }

        /// <summary>
        /// Reads a live annotation like FromChartAnnotation does, but keeps its X values as raw
        /// indices in X1Int and X2Int for GetClone instead of converting them to dates.
        /// </summary>
        public void CloneAnnotation(IAnnotation sciChartAnnotation)
        {
            var fullTypeName = sciChartAnnotation.GetType().ToString();
            var typeName = fullTypeName.Substring(fullTypeName.LastIndexOf('.') + 1);
            ICategoryCoordinateCalculator coordCalculator = (ICategoryCoordinateCalculator)sciChartAnnotation.ParentSurface.XAxis.GetCurrentCoordinateCalculator();
            if (Enum.TryParse(typeName, true, out AnnotationsType convertedEnum))
            {
                AnnotationType = convertedEnum;
                coordCalculator.TransformIndexToData(Convert.ToInt32(sciChartAnnotation.X1));
                // The cast unboxes, so X1 must be a boxed int. X2 is copied only when present;
                // otherwise X2Int keeps its previous value, which is 0 on a fresh record.
                X1Int = (int)sciChartAnnotation.X1;
                if (sciChartAnnotation.X2 != null)
                {
                    X2Int = (int)sciChartAnnotation.X2;
                }

                // Y handling matches FromChartAnnotation, including keeping the previous Y2 when
                // the source has none.
                Y1 = (double)sciChartAnnotation.Y1;
                if (sciChartAnnotation.Y2 != null)
                {
                    Y2 = (double)sciChartAnnotation.Y2;
                }

                YAxisId = sciChartAnnotation.YAxisId;
            }
            else
            {
                throw new NotSupportedException();
            }

            // Style copying from here on matches FromChartAnnotation block for block.
            if (sciChartAnnotation is TextAnnotation)
            {
                Text = (sciChartAnnotation as TextAnnotation).Text;
                StrokeThickness = (sciChartAnnotation as TextAnnotation).FontSize;
                if ((sciChartAnnotation as TextAnnotation).Foreground is SolidColorBrush)
                {
                    Foreground = ((sciChartAnnotation as TextAnnotation).Foreground as SolidColorBrush).Color;
                }
            }
            if (sciChartAnnotation is LineAnnotation)
            {
                if ((sciChartAnnotation as LineAnnotation).Background is SolidColorBrush)
                {
                    Background = ((sciChartAnnotation as LineAnnotation).Background as SolidColorBrush).Color;
                }
                Thickness = (sciChartAnnotation as LineAnnotation).BorderThickness;
                if ((sciChartAnnotation as LineAnnotation).Foreground is SolidColorBrush)
                {
                    Foreground = ((sciChartAnnotation as LineAnnotation).Foreground as SolidColorBrush).Color;
                }
                if ((sciChartAnnotation as LineAnnotation).Stroke is SolidColorBrush)
                {
                    Stroke = ((sciChartAnnotation as LineAnnotation).Stroke as SolidColorBrush).Color;
                }
                StrokeThickness = (sciChartAnnotation as LineAnnotation).StrokeThickness;
            }
            if (sciChartAnnotation is LineArrowAnnotation)
            {
                if ((sciChartAnnotation as LineArrowAnnotation).Background is SolidColorBrush)
                {
                    Background = ((sciChartAnnotation as LineArrowAnnotation).Background as SolidColorBrush).Color;
                }
                Thickness = (sciChartAnnotation as LineArrowAnnotation).BorderThickness;
                if ((sciChartAnnotation as LineArrowAnnotation).Foreground is SolidColorBrush)
                {
                    Foreground = ((sciChartAnnotation as LineArrowAnnotation).Foreground as SolidColorBrush).Color;
                }
            }
            if (sciChartAnnotation is BoxAnnotation)
            {
                if ((sciChartAnnotation as BoxAnnotation).Background is SolidColorBrush)
                {
                    Background = ((sciChartAnnotation as BoxAnnotation).Background as SolidColorBrush).Color;
                }
                Thickness = (sciChartAnnotation as BoxAnnotation).BorderThickness;
                if ((sciChartAnnotation as BoxAnnotation).Foreground is SolidColorBrush)
                {
                    Foreground = ((sciChartAnnotation as BoxAnnotation).Foreground as SolidColorBrush).Color;
                }
                if ((sciChartAnnotation as BoxAnnotation).BorderBrush is SolidColorBrush)
                {
                    BorderBrush = ((sciChartAnnotation as BoxAnnotation).BorderBrush as SolidColorBrush).Color;
                }
            }
            if (sciChartAnnotation is HorizontalLineAnnotation)
            {
                if ((sciChartAnnotation as HorizontalLineAnnotation).Background is SolidColorBrush)
                {
                    Background = ((sciChartAnnotation as HorizontalLineAnnotation).Background as SolidColorBrush).Color;
                }
                if ((sciChartAnnotation as HorizontalLineAnnotation).BorderBrush is SolidColorBrush)
                {
                    BorderBrush = ((sciChartAnnotation as HorizontalLineAnnotation).BorderBrush as SolidColorBrush).Color;
                }
                if ((sciChartAnnotation as HorizontalLineAnnotation).Stroke is SolidColorBrush)
                {
                    Stroke = ((sciChartAnnotation as HorizontalLineAnnotation).Stroke as SolidColorBrush).Color;
                }
                Thickness = (sciChartAnnotation as HorizontalLineAnnotation).BorderThickness;
                StrokeThickness = (sciChartAnnotation as HorizontalLineAnnotation).StrokeThickness;
                ShowLabel = (sciChartAnnotation as HorizontalLineAnnotation).ShowLabel;
                LabelPlacement = (sciChartAnnotation as HorizontalLineAnnotation).LabelPlacement;
                LabelTextFormatting = (sciChartAnnotation as HorizontalLineAnnotation).LabelTextFormatting;
                HorizontalAlignment = (sciChartAnnotation as HorizontalLineAnnotation).HorizontalAlignment;
            }

            // Vertical lines store VerticalAlignment; the horizontal block above stored
            // HorizontalAlignment.
            if (sciChartAnnotation is VerticalLineAnnotation)
            {
                if ((sciChartAnnotation as VerticalLineAnnotation).Background is SolidColorBrush)
                {
                    Background = ((sciChartAnnotation as VerticalLineAnnotation).Background as SolidColorBrush).Color;
                }
                if ((sciChartAnnotation as VerticalLineAnnotation).BorderBrush is SolidColorBrush)
                {
                    BorderBrush = ((sciChartAnnotation as VerticalLineAnnotation).BorderBrush as SolidColorBrush).Color;
                }
                if ((sciChartAnnotation as VerticalLineAnnotation).Stroke is SolidColorBrush)
                {
                    Stroke = ((sciChartAnnotation as VerticalLineAnnotation).Stroke as SolidColorBrush).Color;
                }
                Thickness = (sciChartAnnotation as VerticalLineAnnotation).BorderThickness;
                StrokeThickness = (sciChartAnnotation as VerticalLineAnnotation).StrokeThickness;
                ShowLabel = (sciChartAnnotation as VerticalLineAnnotation).ShowLabel;
                LabelPlacement = (sciChartAnnotation as VerticalLineAnnotation).LabelPlacement;
                VerticalAlignment = (sciChartAnnotation as VerticalLineAnnotation).VerticalAlignment;
                LabelTextFormatting = (sciChartAnnotation as VerticalLineAnnotation).LabelTextFormatting;
            }

            // The tag check works as in FromChartAnnotation: only the interned "UP" marks an up
            // arrow.
            if (sciChartAnnotation is CustomAnnotation)
            {
                Path arrow = (sciChartAnnotation as CustomAnnotation).Content as Path;
                if (arrow.DataContext == (object)"UP")
                {
                    UpArrow = true;
                }
                else
                {
                    UpArrow = false;
                }
            }
        }

        /// <summary>
        /// Builds a new annotation from a record filled by CloneAnnotation, offset from the source
        /// so the copy does not sit on top of it. No surface is needed, because X stays in index
        /// units.
        /// </summary>
        public IAnnotation GetClone()
        {
            IAnnotation annotation = null;
            var version = Assembly.GetAssembly(typeof(ChartDataObject)).GetName().Version;
            // The type lookup works as in GetChartAnnotation, so a missing type leaves the
            // annotation null.
            var annotationType = Type.GetType("Abt.Controls.SciChart.Visuals.Annotations." + AnnotationType + ", Abt.Controls.SciChart.Wpf." + version.Major + "." + version.Minor);
            if (annotationType != null)
            {
                annotation = (IAnnotation)Activator.CreateInstance(annotationType);
                // The copy moves two category indices along the X axis: an X1Int of 10 and an
                // X2Int of 15 give 12 and 17.
                annotation.X1 = X1Int + 2;
                annotation.X2 = X2Int + 2;
                // Y is scaled by 0.999, so a Y1 of 200 becomes 199.8. A null Y stays null through
                // the lifted multiplication, and a Y of 0 does not move.
                annotation.Y1 = (Y1) * (1 - 0.001);
                annotation.Y2 = (Y2) * (1 - 0.001);
                // Styling is applied exactly as in GetChartAnnotation, with StrokeThickness again
                // used as the font size.
                if (annotation is TextAnnotation)
                {
                    (annotation as TextAnnotation).Text = Text;
                    (annotation as TextAnnotation).FontSize= StrokeThickness;
                    (annotation as TextAnnotation).Foreground = new SolidColorBrush((System.Windows.Media.Color)Foreground);
                }
                if (annotation is LineAnnotation)
                {
                    (annotation as LineAnnotation).Background = new SolidColorBrush((System.Windows.Media.Color)Background);
                    (annotation as LineAnnotation).BorderThickness = Thickness;
                    (annotation as LineAnnotation).Foreground = new SolidColorBrush((System.Windows.Media.Color)Foreground);
                    (annotation as LineAnnotation).Stroke = new SolidColorBrush((System.Windows.Media.Color)Stroke);
                    (annotation as LineAnnotation).StrokeThickness = StrokeThickness;
                }
                // Arrow lines again receive only the background, border thickness and foreground.
                if (annotation is LineArrowAnnotation)
                {
                    (annotation as LineArrowAnnotation).Background = new SolidColorBrush((System.Windows.Media.Color)Background);
                    (annotation as LineArrowAnnotation).BorderThickness = Thickness;
                    (annotation as LineArrowAnnotation).Foreground = new SolidColorBrush((System.Windows.Media.Color)Foreground);
                }

                if (annotation is BoxAnnotation)
                {
                    (annotation as BoxAnnotation).Background = new SolidColorBrush((System.Windows.Media.Color)Background);
                    (annotation as BoxAnnotation).Foreground = new SolidColorBrush((System.Windows.Media.Color)Foreground);
                    (annotation as BoxAnnotation).BorderThickness = Thickness;
                    (annotation as BoxAnnotation).BorderBrush = new SolidColorBrush((System.Windows.Media.Color)BorderBrush);
                }

                // Horizontal lines receive the same line and label settings as in
                // GetChartAnnotation.
                if (annotation is HorizontalLineAnnotation)
                {
                    (annotation as HorizontalLineAnnotation).Background = new SolidColorBrush((System.Windows.Media.Color)Background);
                    (annotation as HorizontalLineAnnotation).BorderThickness = Thickness;
                    (annotation as HorizontalLineAnnotation).BorderBrush = new SolidColorBrush((System.Windows.Media.Color)BorderBrush);
                    (annotation as HorizontalLineAnnotation).Stroke = new SolidColorBrush((System.Windows.Media.Color)Stroke);
                    (annotation as HorizontalLineAnnotation).StrokeThickness = StrokeThickness;
                    (annotation as HorizontalLineAnnotation).ShowLabel = ShowLabel;
                    (annotation as HorizontalLineAnnotation).LabelPlacement = LabelPlacement;
                    (annotation as HorizontalLineAnnotation).HorizontalAlignment = HorizontalAlignment;
                    (annotation as HorizontalLineAnnotation).LabelTextFormatting = LabelTextFormatting;
                }

                // Vertical lines receive the matching settings, with VerticalAlignment.
                if (annotation is VerticalLineAnnotation)
                {
                    (annotation as VerticalLineAnnotation).Background = new SolidColorBrush((System.Windows.Media.Color)Background);
                    (annotation as VerticalLineAnnotation).BorderThickness = Thickness;
                    (annotation as VerticalLineAnnotation).BorderBrush = new SolidColorBrush((System.Windows.Media.Color)BorderBrush);
                    (annotation as VerticalLineAnnotation).Stroke = new SolidColorBrush((System.Windows.Media.Color)Stroke);
                    (annotation as VerticalLineAnnotation).StrokeThickness = StrokeThickness;
                    (annotation as VerticalLineAnnotation).ShowLabel = ShowLabel;
                    (annotation as VerticalLineAnnotation).LabelPlacement = LabelPlacement;
                    (annotation as VerticalLineAnnotation).VerticalAlignment = VerticalAlignment;
                    (annotation as VerticalLineAnnotation).LabelTextFormatting = LabelTextFormatting;
                }

                // The arrow content is built new from the templates rather than shared with the
                // source, and the up arrow is tagged again so a later read still recognizes it.
                if (annotation is CustomAnnotation)
                {
                    if (UpArrow)
                    {
                        Path arrow = new Path();
                        arrow = TemplateFactory.UpArrowTemplate();
                        arrow.DataContext = "UP";
                        (annotation as CustomAnnotation).Content = arrow;
                    }
                    else
                    {
                        Path arrow = new Path();
                        arrow = TemplateFactory.DownArrowTemplate();
                        (annotation as CustomAnnotation).Content = arrow;
                    }

                }
            }
            annotation.IsEditable = true;
            return annotation;
        }
    }
}
