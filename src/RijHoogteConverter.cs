/*
 * Computes a grid row height: the second value in pixels when the first value is true and, if more
 * values follow, at least one of them is true. Otherwise the row gets height 0.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Perceel
{
    public class RijHoogteConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool TabZichtbaar;
            bool.TryParse(values[0].ToString(), out TabZichtbaar);

            double RijHoogte;
            // Commas are turned into dots before invariant parsing, so "12,5" gives 12.5;
            // unparsable text gives 0.
            double.TryParse(values[1].ToString().Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out RijHoogte);

            GridLength Hoogte = new GridLength(0);
            if (TabZichtbaar)
            {
                if (values.Length > 2)
                {
                    // For example true, "30", false, true gives 30 pixels, while true, "30",
                    // false, false gives 0.
                    for (int Index = 2; Index < values.Length; Index++)
                    {
                        bool OnderdeelZichtbaar;
                        bool.TryParse(values[Index].ToString(), out OnderdeelZichtbaar);

                        if (OnderdeelZichtbaar)
                        {
                            Hoogte = new GridLength(RijHoogte);
                        }
                    }
                }
                else
                {
                    Hoogte = new GridLength(RijHoogte);
                }
            }
            return Hoogte;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
