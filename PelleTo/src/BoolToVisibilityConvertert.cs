/*
 * Turns a boolean binding value into a WPF Visibility: true shows the element and false collapses
 * it.
 */
using System;
using System.Windows.Data;
using System.Windows;

     namespace PelleTo
     {

        public class BoolToVisibilityConvertert : IValueConverter
        {

            public object Convert(object value, Type targetType, object parametr, System.Globalization.CultureInfo culture)
            {
                if ((value as bool?).Value)
                {
                    return Visibility.Visible;
                }
                else
                {
                    // Collapsed, unlike Hidden, also gives up the element's layout space, so the
                    // rows or panels around it close the gap.
                    return Visibility.Collapsed;
                }
            }

            public object ConvertBack(object value, Type targetType, object parametr, System.Globalization.CultureInfo culture)
            {

                return null;
            }
        }
    }
