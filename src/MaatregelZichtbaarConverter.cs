/*
 * Turns four bound values into a Visibility. The result is Collapsed unless the first value is
 * true and either the second is true while the third is false, or the third and fourth are both
 * true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Perceel
{
    public class MaatregelZichtbaarConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility Zichtbaarheid = Visibility.Collapsed;
            // A null fourth value collapses the element without parsing. The first three must not
            // be null, since ToString is called on them.
            if (values[3] != null)
            {
                bool TabZichtbaar;
                // Text other than "True" or "False" reads as false. So true, true, false, anything
                // gives Visible, while true, false, true, false gives Collapsed.
                bool.TryParse(values[0].ToString(), out TabZichtbaar);

                bool TeKiezenMaatregelStandaard;
                bool.TryParse(values[1].ToString(), out TeKiezenMaatregelStandaard);

                bool TeKiezenMaatregelGeselecteerd;
                bool.TryParse(values[2].ToString(), out TeKiezenMaatregelGeselecteerd);

                bool KiesbareMaatregelGeselecteerd;
                bool.TryParse(values[3].ToString(), out KiesbareMaatregelGeselecteerd);

                if (TabZichtbaar)
                {
                    if ((TeKiezenMaatregelStandaard && !TeKiezenMaatregelGeselecteerd) ||
                        (TeKiezenMaatregelGeselecteerd && KiesbareMaatregelGeselecteerd))
                    {
                        Zichtbaarheid = Visibility.Visible;
                    }
                }
            }

            return Zichtbaarheid;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
