/*
 * Opens a window with the given title whose Pagina control navigates to the given page path, with
 * PaginaLeeg hidden and Pagina made visible.
 */
using MahApps.Metro.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Perceel
{
    /// <summary>
    /// Interaction logic for HTML.xaml
    /// </summary>
    public partial class HTML : MetroWindow
    {
        public HTML(string Titel, string PaginaPad)
        {
            InitializeComponent();
            PaginaLeeg.Visibility = Visibility.Hidden;
            Pagina.Visibility = Visibility.Visible;
            Pagina.Navigate(PaginaPad);
            Title = Titel;
        }
    }
}
