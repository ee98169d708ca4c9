/*
 * MahApps.Metro window whose code only loads its XAML layout.
 */
using MahApps.Metro.Controls;

namespace Perceel
{
    public partial class Variant : MetroWindow
    {
        public Variant()
        {
            InitializeComponent();
        }
    }
}
