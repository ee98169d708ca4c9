using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Perceel
{
    public class BestemmingZichtbaarConverter : IMultiValueConverter
    {
        /// <summary>
        /// values[0] is the element's Actief, the later values the Actief of every destination it
        /// may use. The choice is shown when the element is on and at least one destination is on.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool ElementActief;
            bool.TryParse(System.Convert.ToString(values[0]), out ElementActief);

            Visibility Zichtbaarheid = Visibility.Collapsed;
            if (ElementActief)
            {
                for (int Index = 1; Index < values.Length; Index++)
                {
                    bool BestemmingActief;
                    bool.TryParse(System.Convert.ToString(values[Index]), out BestemmingActief);

                    if (BestemmingActief)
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
