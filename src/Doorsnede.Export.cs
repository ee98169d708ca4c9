/*
 * Exports the window's view as images: a PNG screenshot at a chosen scale, or an animated GIF
 * built frame by frame. Hotkeys drive the shared ViewModel.Instellingen.Tijdstip and start the
 * screenshot dialog. For an animation, AnimatieAanmaken shows the settings dialog, prepares an
 * empty temp folder and hands the dialog to a BackgroundWorker running AnimatieMaken. The worker
 * steps Tijdstip through the chosen range and, after each step, renders the window to a numbered
 * PNG on the UI thread. It then joins the PNGs into a GIF in the animaties folder, removes the
 * temp folder and opens the animaties folder.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using MahApps.Metro;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.IO;
using System.Drawing;
using NGif;

namespace Perceel
{
    public partial class Doorsnede : MetroWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Keys act only once a Resultaat exists and focus is not in a TextBox, so typing in fields
        /// is left alone. Ctrl+P is checked apart from the switch and leaves e.Handled unset. Tab
        /// jumps to time 60, Escape to 0, and Space starts the animation in the main window. These
        /// three are marked handled so they go no further.
        /// </summary>
        private void Hotkeys(object sender, KeyEventArgs e)
        {
            if ((this.Resultaat != null) && !(Keyboard.FocusedElement is TextBox))
            {
                if (e.Key.Equals(Key.P))
                {
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        this.ScreenshotMaken(this, new RoutedEventArgs());
                    }
                }

                switch (e.Key)
                {
                    case Key.Tab:
                        ViewModel.Instellingen.Tijdstip = 60;
                        e.Handled = true;
                        break;
                    case Key.Escape:
                        ViewModel.Instellingen.Tijdstip = 0;
                        e.Handled = true;
                        break;
                    case Key.Space:
                        MainWindow.Window.AnimatieStarten();
                        e.Handled = true;
                        break;
                    default:
                        break;
                }
            }
        }

        private void ScreenshotMaken(object sender, RoutedEventArgs e)
        {
            Task<string> task = DialogManager.ShowInputAsync(
                this, "SCHERMDUMP MAKEN", "Geef een resolutie factor op (1-10).", null);
            // The dialog result arrives off the UI thread, so rendering is marshalled back through
            // the Dispatcher. Cancel gives null; text that does not parse leaves Factor at 0, and
            // then, as with a factor above 10, nothing is saved. A failed save is shown.
            task.ContinueWith((Parameter) =>
            {
                if (Parameter.Result != null)
                {
                    int Factor;
                    int.TryParse(Parameter.Result, out Factor);
                    if (Factor > 0 && Factor <= 10)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            try
                            {
                                this.Screenshot(Factor);
                            }
                            catch (Exception Fout)
                            {
                                DialogManager.ShowMessageAsync(this, "SCHERMDUMP MAKEN", Fout.Message);
                            }
                        });
                    }
                }
            });
        }

        /// <summary>
        /// The name holds local time to the second, so a second screenshot in the same second
        /// replaces the first. The bitmap is Width and Height times Factor in pixels at 96 × Factor
        /// DPI, so the same layout is drawn scaled up: an 800 by 600 window with factor 3 gives a
        /// 2400 by 1800 image at 288 DPI. Rendering this window needs the UI thread.
        /// </summary>
        private void Screenshot(int Factor)
        {
            string Map = Path.Combine(this.ViewModel.Instellingen.ProjectenDirectory, "_screenshots");
            string Bestand = Path.Combine(Map, DateTime.Now.ToString("yyyyMMdd HHmmss") + ".png");

            if (!(Directory.Exists(Map)))
            {
                Directory.CreateDirectory(Map);
            }

            RenderTargetBitmap RTB = new RenderTargetBitmap(
                (int) base.Width * Factor, (int) base.Height * Factor,
                96 * Factor, 96 * Factor,
                PixelFormats.Pbgra32);
            RTB.Render(this);

            PngBitmapEncoder Encode = new PngBitmapEncoder();
            Encode.Frames.Add(BitmapFrame.Create(RTB));
            using(FileStream Stream = File.Create(Bestand))
            {
                Encode.Save(Stream);
            }
        }

        private void AnimatieAanmaken(object sender, RoutedEventArgs e)
        {
            int MaximumTijdstip;
            // The upper time comes from the second Bui parameter; text that int.TryParse rejects
            // gives 0.
            int.TryParse(this.ViewModel.BuiParameters[1].Double, out MaximumTijdstip);
            Animatie VensterAnimatie = new Animatie(MaximumTijdstip)
            {
                DataContext = this.DataContext,
                Owner = this
            };

            // The export runs only when the dialog returns true.
            if (VensterAnimatie.ShowDialog().Value)
            {
                string MapAnimaties = Path.Combine(this.ViewModel.Instellingen.ProjectenDirectory, "animaties");
                string MapTemp = Path.Combine(MapAnimaties, "temp");

                if (!(Directory.Exists(MapAnimaties)))
                {
                    Directory.CreateDirectory(MapAnimaties);
                }

                // The temp folder is emptied on each run because the GIF step takes every file in
                // it, so frames left from an earlier export would end up in the new animation.
                if (!(Directory.Exists(MapTemp)))
                {
                    Directory.CreateDirectory(MapTemp);
                }
                else
                {
                    Directory.Delete(MapTemp, true);
                    Directory.CreateDirectory(MapTemp);
                }


                int Tijdstip;
                int.TryParse(VensterAnimatie.Tijdstip, out Tijdstip);
                if (Tijdstip < 0)
                {
                    Tijdstip = 0;
                }
                // The view moves to the start time while the worker is still starting.
                this.ViewModel.Instellingen.Tijdstip = Tijdstip;

                BackgroundWorker Worker = new BackgroundWorker { WorkerReportsProgress = false };
                Worker.DoWork += new DoWorkEventHandler(this.AnimatieMaken);
                // A failed export is shown; the completion runs on the UI thread.
                Worker.RunWorkerCompleted += (Afzender, Argumenten) =>
                {
                    if (Argumenten.Error != null)
                    {
                        DialogManager.ShowMessageAsync(this, "ANIMATIE MAKEN", Argumenten.Error.Message);
                    }
                };
                // The dialog itself is the worker argument; AnimatieMaken reads its text fields.
                Worker.RunWorkerAsync(VensterAnimatie);
            }
        }

        /// <summary>
        /// Runs on the worker thread. Each step that touches the window goes through
        /// Dispatcher.Invoke, which blocks until the UI thread has done it. Factor stays 1, so
        /// frames are window size.
        /// </summary>
        private void AnimatieMaken(object sender, DoWorkEventArgs e)
        {
            Animatie Vensterinstellingen = e.Argument as Animatie;

            string MapAnimaties = Path.Combine(this.ViewModel.Instellingen.ProjectenDirectory, "animaties");
            string TempPad = Path.Combine(MapAnimaties, "temp");
            int Factor = 1;
            string AnimatiePad = Path.Combine(MapAnimaties, Vensterinstellingen.Bestand + ".gif");

            // Inlezen
            int Start;
            int.TryParse(Vensterinstellingen.Tijdstip, out Start);
            if (Start < 0)
            {
                Start = 0;
            }
            int Duur;
            int.TryParse(Vensterinstellingen.Duur, out Duur);
            if (Duur < 0)
            {
                Duur = 0;
            }
            int Stap;
            int.TryParse(Vensterinstellingen.Tijdstap, out Stap);
            // A step of at least 1 makes the loop advance; with zero or unparsable text it would
            // repeat the same time without end.
            if (Stap < 1)
            {
                Stap = 1;
            }
            int Snelheid;
            // Passed unchanged to the GIF encoder as the frame delay; unparsable text gives 0.
            int.TryParse(Vensterinstellingen.Snelheid, out Snelheid);

            // Control update afwachten
            this.Dispatcher.Invoke(() =>
            {
                var size = VisualTreeHelper.GetDescendantBounds(this);
            }, DispatcherPriority.ContextIdle);

            int MaximumTijdstip;
            int.TryParse(this.ViewModel.BuiParameters[1].Double, out MaximumTijdstip);

            int Max = Start + Duur;
            if (Max > MaximumTijdstip)
            {
                Max = MaximumTijdstip;
            }

            bool Einde = false;
            // Trace: Start 10, Duur 25, Stap 10 and a maximum of 100 give Max 35. Frames 10, 20
            // and 30 are written, i never equals 35, so Einde stays false and the block below adds
            // a last frame at 35. With Start 150 and a maximum of 100, the loop runs zero times
            // and only frame 100 is written.
            for(int i = Start; i <= Max; i += Stap)
            {
                RenderTargetBitmap RTB = null;

                // Set from the worker thread. The render below runs at ApplicationIdle, so layout
                // and rendering for the new time run first at their higher priority.
                this.ViewModel.Instellingen.Tijdstip = i;

                // PNG opslaan
                this.Dispatcher.Invoke(() =>
                {
                    RTB = new RenderTargetBitmap(
                    (int) this.Width * Factor, (int) this.Height * Factor,
                    96 * Factor, 96 * Factor,
                    PixelFormats.Pbgra32);
                    RTB.Render(this);

                    PngBitmapEncoder Encoder = new PngBitmapEncoder();
                    Encoder.Frames.Add(BitmapFrame.Create(RTB));
                    // Four-digit padding (7 becomes 0007) makes text order match time order for
                    // times up to 9999.
                    using(FileStream FS = File.Create(Path.Combine(TempPad, i.ToString("D4") + ".png")))
                    {
                        Encoder.Save(FS);
                    }
                    Encoder = null;
                }, DispatcherPriority.ApplicationIdle);
                if (i.Equals(Max))
                {
                    Einde = true;
                }
            }
            // Adds the exact end time as the last frame when the step does not land on it.
            if (!Einde)
            {
                RenderTargetBitmap RTB = null;

                this.ViewModel.Instellingen.Tijdstip = Max;

                // PNG opslaan
                this.Dispatcher.Invoke(() =>
                {
                    RTB = new RenderTargetBitmap(
                    (int) this.Width * Factor, (int) this.Height * Factor,
                    96 * Factor, 96 * Factor,
                    PixelFormats.Pbgra32);
                    RTB.Render(this);

                    PngBitmapEncoder Encoder = new PngBitmapEncoder();
                    Encoder.Frames.Add(BitmapFrame.Create(RTB));
                    using (FileStream FS = File.Create(Path.Combine(TempPad, Max.ToString("D4") + ".png")))
                    {
                        Encoder.Save(FS);
                    }
                    Encoder = null;
                }, DispatcherPriority.ApplicationIdle);
            }

            // Frames are added in the order Directory.GetFiles returns them. SetRepeat(0) asks for
            // an endless loop, and Finish completes the GIF at AnimatiePad, named from the
            // dialog's Bestand field.
            this.Dispatcher.Invoke(() =>
            {
                string[] FrameArray = Directory.GetFiles(TempPad);
                AnimatedGifEncoder Encoder = new AnimatedGifEncoder();
                Encoder.Start(AnimatiePad);
                Encoder.SetDelay(Snelheid);
                Encoder.SetRepeat(0);
                foreach (string Frame in FrameArray)
                {
                    using (System.Drawing.Image Afbeelding = System.Drawing.Image.FromFile(Frame))
                    {
                        Encoder.AddFrame(Afbeelding);
                    }
                }
                Encoder.Finish();
                Encoder = null;
            }, DispatcherPriority.ContextIdle);

            // Image.FromFile keeps each PNG locked until the image is disposed, which happens as
            // soon as its frame is added, so the temp folder can be deleted.
            if(Directory.Exists(TempPad))
            {
                Directory.Delete(TempPad, true);
            }

            // Opens the animaties folder through the shell, so the new GIF is shown.
            System.Diagnostics.Process.Start(MapAnimaties);
        }
    }
}
