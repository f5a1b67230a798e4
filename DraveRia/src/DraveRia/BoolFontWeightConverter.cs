/*
 * Turns a Utility.eDataType value into a font weight for WPF bindings: Company gives bold, any
 * other value gives normal. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DraveRia
{
    public class BoolFontWeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed without a check, so a null or a value of another type throws
            // instead of falling through to Normal.
            if (((Utility.eDataType)value) == Utility.eDataType.Company)
            {
                return FontWeights.Bold;
            }
            else
            {
                return FontWeights.Normal;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
