/*
 * Gives markup a readable copy of the data context that the surrounding element tree passes down.
 * As a Freezable, an instance can take part in that tree's inheritance context, and a binding on
 * its own DataContext keeps the property in step.
 */
namespace Perceel
{
    using MahApps.Metro.Controls;
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Controls;
    using System.Collections.Generic;
    using MSUI = Microsoft.Maps.MapControl.WPF;
    using System.Windows.Threading;
    using System.IO;
    using System.Windows.Controls.Primitives;
    using System.Windows.Shapes;
    using System.Linq;
    using System.Security.Cryptography;
    using Controls;
    using Controls.NumericUpDown;
    using Maps;
    using MahApps.Metro.Controls.Dialogs;
    using Path = System.IO.Path;
    using Rect = System.Windows.Rect;
    using Color = System.Windows.Media.Color;
    using Size = System.Windows.Size;
    using NGif;

    public class DataContextSpy : Freezable
    {
        public DataContextSpy()
        {
            // A Binding with no path or source resolves to the DataContext itself. This keeps the
            // property following whatever value is inherited, not only a value set explicitly.
            BindingOperations.SetBinding(this, DataContextProperty, new Binding());
        }

        public object DataContext
        {
            get { return GetValue(DataContextProperty); }
            set { SetValue(DataContextProperty, value); }
        }

        public static readonly DependencyProperty DataContextProperty =
            FrameworkElement.DataContextProperty.AddOwner(typeof(DataContextSpy));

        /// <summary>
        /// Freezable uses this when cloning. The new instance runs the constructor, so each clone
        /// sets up its own binding.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new DataContextSpy();
        }
    }
}
