/*
 * Formats a number for a report: zero or unparsable text shows "-", and other values show two
 * decimals with a dot, dropping a ".00" tail.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Perceel
{
    public class RapportageDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double Waarde;
            double.TryParse(value.ToString().Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out Waarde);

            string Return = "-";
            if (!Waarde.Equals(0))
            {
                string NieuweTekst = string.Format("{0:0.00}", Waarde).Replace(',', '.');
                // 3 gives "3.00" and then "3", and 2.5 stays "2.50". 0.004 gives "0" rather than
                // "-", because only exact zero is caught.
                Return = (NieuweTekst.EndsWith(".00") ? NieuweTekst.Substring(0, NieuweTekst.LastIndexOf(".00")) : NieuweTekst);
            }
            return Return;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
