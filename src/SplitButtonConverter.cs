using System;
using System.Collections;
using System.Globalization;
using System.Windows.Data;

namespace Perceel
{
    public class SplitButtonConverter : IMultiValueConverter
    {
        /// <summary>
        /// values[0] is the chosen index, values[1] the list of destinations it points into. Shows
        /// the Omschrijving of the chosen destination; no choice or an index outside the list
        /// shows nothing.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string Return = string.Empty;

            int Index;
            IList Bestemmingen = values[1] as IList;
            if (int.TryParse(System.Convert.ToString(values[0]), out Index) && Bestemmingen != null && Index >= 0 && Index < Bestemmingen.Count)
            {
                Bestemming Bestemming = Bestemmingen[Index] as Bestemming;
                if (Bestemming != null)
                {
                    Return = Bestemming.Omschrijving;
                }
            }
            return Return;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
