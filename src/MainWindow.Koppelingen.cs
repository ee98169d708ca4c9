/*
 * Attaches handlers to the window, button, menu, combo box and canvas events once the window is
 * initialized, so they are in place before it loads.
 */
using System;
using System.Windows;

namespace Perceel
{
    //De koppelingen van de gebeurtenissen in het venster
    public partial class MainWindow
    {
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);


            //Het venster zelf
            Loaded += WindowLoaded;
            // PreviewKeyDown tunnels from the window down, so Hotkeys sees keys before the focused
            // control does.
            PreviewKeyDown += Hotkeys;
            Closing += Afsluiten;


            //Knoppen en menu
            AnimatieKnop.Click += Animatie;
            Menu.SelectionChanged += MenuWijzigen;
            NieuwKnop.Click += NieuwBestand;
            OpenKnop.Click += BestandOpenen;


            //Situatie en maatregelen
            SituatieTopCanvas.SizeChanged += SituatieSizeChanged;
            Grondsoort.SelectionChanged += GrondsoortWijzigen;
            // Both selection lists share one handler.
            OverloopleidingType.SelectionChanged += GrondsoortWijzigen;
            // Both canvases share one resize handler.
            MaatregelenTopCanvas.SizeChanged += SituatieSizeChanged;
        }
    }
}
