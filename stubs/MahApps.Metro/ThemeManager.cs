// Stands in for MahApps.Metro.ThemeManager, Accent and AppTheme (MahApps.Metro 1.x): accents
// and themes are resource dictionaries that ChangeAppStyle merges into the application's
// resources, replacing the accent and theme merged before.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace MahApps.Metro
{
    public class Accent
    {
        internal Accent(string name, Uri resourceAddress)
        {
            Name = name;
            Resources = new ResourceDictionary() { Source = resourceAddress };
        }

        public string Name { get; private set; }

        public ResourceDictionary Resources { get; private set; }
    }

    public class AppTheme
    {
        internal AppTheme(Uri resourceAddress)
        {
            Resources = new ResourceDictionary() { Source = resourceAddress };
        }

        public ResourceDictionary Resources { get; private set; }
    }

    public static class ThemeManager
    {
        private static readonly List<Accent> Accenten = new List<Accent>();
        private static List<AppTheme> Themas;

        // The one theme of the stand-in; it also holds the control styles (e.g. "MetroTextBox").
        private static List<AppTheme> AppThemes
        {
            get
            {
                if (Themas == null)
                {
                    Themas = new List<AppTheme>()
                    {
                        new AppTheme(new Uri("pack://application:,,,/MahApps.Metro;component/Styles/BaseLight.xaml"))
                    };
                }
                return Themas;
            }
        }

        public static bool AddAccent(string name, Uri resourceAddress)
        {
            if (GetAccent(name) != null)
            {
                return false;
            }
            Accenten.Add(new Accent(name, resourceAddress));
            return true;
        }

        public static Accent GetAccent(string accentName)
        {
            return Accenten.FirstOrDefault(a => a.Name == accentName);
        }

        /// <summary>
        /// The theme and accent merged into the application's resources. Without a merged
        /// theme the default theme (BaseLight) is given, so the result is never null; the
        /// accent is null when none is merged.
        /// </summary>
        public static Tuple<AppTheme, Accent> DetectAppStyle(Application app)
        {
            var Samengevoegd = app.Resources.MergedDictionaries;
            AppTheme Thema = AppThemes.FirstOrDefault(t => Samengevoegd.Contains(t.Resources)) ?? AppThemes[0];
            Accent Accent = Accenten.FirstOrDefault(a => Samengevoegd.Contains(a.Resources));
            return Tuple.Create(Thema, Accent);
        }

        public static void ChangeAppStyle(Application app, Accent newAccent, AppTheme newTheme)
        {
            var Samengevoegd = app.Resources.MergedDictionaries;
            foreach (var Oud in Samengevoegd.Where(d => AppThemes.Any(t => t.Resources == d) || Accenten.Any(a => a.Resources == d)).ToList())
            {
                Samengevoegd.Remove(Oud);
            }
            // The accent comes after the theme, so its keys win.
            if (newTheme != null)
            {
                Samengevoegd.Add(newTheme.Resources);
            }
            if (newAccent != null)
            {
                Samengevoegd.Add(newAccent.Resources);
            }
        }
    }
}
