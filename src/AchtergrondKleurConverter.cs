using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Perceel
{
    public class AchtergrondKleurConverter : IMultiValueConverter
    {
        /// <summary>
        /// Expects the Actief of every measure row of an element. The block is coloured when at
        /// least one measure is chosen, and grey like the other blocks otherwise.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool MaatregelActief = false;
            foreach (object Waarde in values)
            {
                bool Actief;
                bool.TryParse(System.Convert.ToString(Waarde), out Actief);

                if (Actief)
                {
                    MaatregelActief = true;
                }
            }
            return (SolidColorBrush)new BrushConverter().ConvertFrom(MaatregelActief ? "#C6D9F1" : "#E5E5E5");
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
