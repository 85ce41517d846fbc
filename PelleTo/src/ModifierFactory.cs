/*
 * Builds SciChart modifier groups that combine mouse-wheel zoom, pan and double-click
 * zoom-to-extents with one interaction modifier: a recoloured cursor, a JalnerexRollover or a
 * SimpleModifier. GetModifier chooses the builder from a ModifierType. Each builder tags its group
 * with a mouse event group name made from the index i, so groups built with the same i share mouse
 * events and groups with different indices stay independent. Every modifier sets
 * ReceiveHandledEvents, so it still reacts after another modifier in the group has handled the
 * event.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Abt.Controls.SciChart.ChartModifiers;
using Abt.Controls.SciChart.Model;
using Abt.Controls.SciChart.Utility.Mouse;
using Abt.Controls.SciChart.Visuals;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
namespace PelleTo
{
    static class ModifierFactory
    {
            #region Crosshair
        /// <summary>
        /// Returns a new group on each call. The line colour comes from color, and i is used only
        /// to build the event group name.
        /// </summary>
        public static ModifierGroup Crosshair(int i,Brush color)
        {
            ChartModifierBase mouseWheel = new MouseWheelZoomModifier { ReceiveHandledEvents = true };
            ChartModifierBase zoomPan = new ZoomPanModifier { ReceiveHandledEvents = true }; // support pan/zoom
            ChartModifierBase zoomExtents = new ZoomExtentsModifier { ReceiveHandledEvents = true, ExecuteOn = ExecuteOn.MouseDoubleClick }; // support zoom to fit via double-click
            MyCursorModifier modifier = new MyCursorModifier { ReceiveHandledEvents = true, ContentStringFormat = "0.#" };
            // The new style is based on the cursor's existing overlay style, so the inherited
            // setters still apply. The stroke setter is added first, and then the base style's
            // last setter is appended after it. Last() throws if the base style has no setters.
            var style = new Style(modifier.LineOverlayStyle.TargetType, modifier.LineOverlayStyle);
            style.Setters.Add(new Setter(Shape.StrokeProperty, color));
            style.Setters.Add(modifier.LineOverlayStyle.Setters.Last());
            modifier.LineOverlayStyle = style;
            ModifierGroup myGroup = new ModifierGroup(modifier, mouseWheel, zoomPan, zoomExtents) { ReceiveHandledEvents = true };
            // For example, i = 2 puts the group in "MyGroup2", and every other group registered
            // under that name receives the same mouse events.
            MouseManager.SetMouseEventGroup(myGroup, "MyGroup" + i);
            return myGroup;
        }
        #endregion
            #region Rollover
        /// <summary>
        /// stringFormat becomes the rollover's ContentStringFormat, and color is passed to the
        /// JalnerexRollover constructor.
        /// </summary>
        public static ModifierGroup Rollover(int i,string stringFormat,Brush color)
        {
            ChartModifierBase mouseWheel = new MouseWheelZoomModifier { ReceiveHandledEvents = true };
            ChartModifierBase zoomPan = new ZoomPanModifier { ReceiveHandledEvents = true }; // support pan/zoom
            ChartModifierBase zoomExtents = new ZoomExtentsModifier { ReceiveHandledEvents = true, ExecuteOn = ExecuteOn.MouseDoubleClick }; // support zoom to fit via double-click

            ChartModifierBase cursor = new CursorModifier { ReceiveHandledEvents = true };
            UIElement rollover = new MyRolloverModifier { ReceiveHandledEvents = true, Opacity = 0.8 };
            JalnerexRollover modifier = new JalnerexRollover(color) { ContentStringFormat = stringFormat, ReceiveHandledEvents = true };
            // Only the JalnerexRollover and the zoom and pan modifiers go into the group; the
            // cursor and rollover built above are not attached.
            ModifierGroup myGroup = new ModifierGroup(modifier, zoomPan, mouseWheel, zoomExtents) { ReceiveHandledEvents = true };
            MouseManager.SetMouseEventGroup(myGroup, "MyGroup" + i);
            return myGroup;
        }
        #endregion
            #region Simple
        /// <summary>
        /// Unlike the other builders, this one takes no format or colour. Its group holds a
        /// SimpleModifier plus the shared zoom and pan modifiers.
        /// </summary>
        public static ModifierGroup SimpleModifier(int i)
        {
            var modifier1 = new SeriesSelectionModifier();
            modifier1.SelectedSeriesStyle = new Style(typeof(BaseRenderableSeries));
            modifier1.ExecuteOn = ExecuteOn.MouseRightButton;
            ChartModifierBase mouseWheel = new MouseWheelZoomModifier { ReceiveHandledEvents = true };
            ChartModifierBase zoomPan = new ZoomPanModifier { ReceiveHandledEvents = true }; // support pan/zoom
            ChartModifierBase zoomExtents = new ZoomExtentsModifier { ReceiveHandledEvents = true, ExecuteOn = ExecuteOn.MouseDoubleClick }; // support zoom to fit via double-click

            ChartModifierBase cursor = new CursorModifier { ReceiveHandledEvents = true };
            ChartModifierBase rollover = new MyRolloverModifier { ReceiveHandledEvents = true };
            var modifier = new SimpleModifier();
            ModifierGroup myGroup = new ModifierGroup(modifier, zoomPan, mouseWheel, zoomExtents) { ReceiveHandledEvents = true };
            MouseManager.SetMouseEventGroup(myGroup, "MyGroup" + i);
            return myGroup;
        }
        #endregion
            /// <summary>
            /// The Crosshair case ignores stringFormat, and both coloured builders receive gray.
            /// Any ModifierType other than Crosshair or Rollover falls through to SimpleModifier.
            /// </summary>
            public static ModifierGroup GetModifier(ModifierType type, int i, string stringFormat)
            {
                switch (type)
                {
                    case ModifierType.Crosshair: return Crosshair(i,Brushes.Gray);
                    case ModifierType.Rollover: return Rollover(i, stringFormat, Brushes.Gray);
                    default: return SimpleModifier(i);
                }
            }
    }
}
