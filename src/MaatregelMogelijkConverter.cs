using System;
using System.Globalization;
using System.Windows.Data;

namespace Perceel
{
    public class MaatregelMogelijkConverter : IMultiValueConverter
    {
        /// <summary>
        /// Expects the element's Actief, the Actief of its uit/aan measure and that measure's value.
        /// A measure can be chosen for an element that is on and not switched, or for one that the
        /// uit/aan measure switches on; the same rule as the input check.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool ElementActief;
            bool.TryParse(System.Convert.ToString(values[0]), out ElementActief);

            bool SchakelMaatregelActief;
            bool.TryParse(System.Convert.ToString(values[1]), out SchakelMaatregelActief);

            bool SchakelWaarde;
            bool.TryParse(System.Convert.ToString(values[2]), out SchakelWaarde);

            return ElementActief && !SchakelMaatregelActief || SchakelMaatregelActief && SchakelWaarde;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
