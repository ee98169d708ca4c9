// Stands in for NGif's AnimatedGifEncoder: writes an animated GIF89a file. Each frame is
// encoded on its own by System.Drawing (Image.Save as GIF, in memory); its colour table and
// LZW image data are then copied into the animation behind a Graphic Control Extension that
// carries the frame delay. A NETSCAPE2.0 extension sets the number of repeats (0 = forever).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace NGif
{
    public class AnimatedGifEncoder
    {
        private Stream Uitvoer;
        private int Vertraging;     // frame delay in hundredths of a second
        private int Herhaling = -1; // -1: no repeat extension (plays once)
        private bool EersteFrame = true;

        /// <summary>
        /// Creates the file and starts the animation.
        /// </summary>
        public bool Start(string file)
        {
            try
            {
                Uitvoer = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.None);
                EersteFrame = true;
                return true;
            }
            catch (IOException)
            {
                Uitvoer = null;
                return false;
            }
        }

        /// <summary>
        /// Delay of each following frame, in milliseconds.
        /// </summary>
        public void SetDelay(int ms)
        {
            Vertraging = (int)Math.Round(ms / 10.0f);
        }

        /// <summary>
        /// How often the animation repeats; 0 repeats it endlessly.
        /// </summary>
        public void SetRepeat(int iter)
        {
            if (iter >= 0)
            {
                Herhaling = iter;
            }
        }

        public bool AddFrame(Image im)
        {
            if (im == null || Uitvoer == null)
            {
                return false;
            }

            byte[] Gif;
            using (var Geheugen = new MemoryStream())
            {
                im.Save(Geheugen, ImageFormat.Gif);
                Gif = Geheugen.ToArray();
            }

            // Logical screen descriptor of the single-frame GIF: size and global colour table.
            int Positie = 6;
            byte SchermVlag = Gif[Positie + 4];
            int GlobaleTabel = (SchermVlag & 0x80) != 0 ? 3 * (1 << ((SchermVlag & 0x07) + 1)) : 0;
            if (EersteFrame)
            {
                Schrijven(Encoding.ASCII.GetBytes("GIF89a"));
                // Same size, no global colour table: every frame brings its own table.
                Schrijven(new byte[] { Gif[Positie], Gif[Positie + 1], Gif[Positie + 2], Gif[Positie + 3], 0x00, 0x00, 0x00 });
                if (Herhaling >= 0)
                {
                    Schrijven(new byte[] { 0x21, 0xFF, 0x0B });
                    Schrijven(Encoding.ASCII.GetBytes("NETSCAPE2.0"));
                    Schrijven(new byte[] { 0x03, 0x01, (byte)(Herhaling & 0xFF), (byte)(Herhaling >> 8), 0x00 });
                }
                EersteFrame = false;
            }
            int TabelStart = Positie + 7;
            Positie = TabelStart + GlobaleTabel;

            // Skip the extensions System.Drawing wrote, up to the image descriptor.
            while (Gif[Positie] == 0x21)
            {
                Positie += 2;
                Positie = SubblokkenOverslaan(Gif, Positie);
            }
            if (Gif[Positie] != 0x2C)
            {
                return false;
            }

            // Graphic Control Extension: no disposal, no transparency, the frame delay.
            Schrijven(new byte[] { 0x21, 0xF9, 0x04, 0x00, (byte)(Vertraging & 0xFF), (byte)(Vertraging >> 8), 0x00, 0x00 });

            // Image descriptor; the global table of the single-frame GIF becomes the local table.
            byte BeeldVlag = Gif[Positie + 9];
            int LokaleTabel = (BeeldVlag & 0x80) != 0 ? 3 * (1 << ((BeeldVlag & 0x07) + 1)) : 0;
            byte[] Beschrijving = new byte[10];
            Array.Copy(Gif, Positie, Beschrijving, 0, 10);
            if (LokaleTabel == 0 && GlobaleTabel > 0)
            {
                Beschrijving[9] = (byte)((BeeldVlag & 0x40) | 0x80 | (SchermVlag & 0x07));
            }
            Schrijven(Beschrijving);
            if (LokaleTabel == 0)
            {
                Uitvoer.Write(Gif, TabelStart, GlobaleTabel);
            }
            Positie += 10;

            // Colour table (if local), LZW minimum code size and the data sub-blocks.
            int DataStart = Positie;
            Positie += LokaleTabel + 1;
            Positie = SubblokkenOverslaan(Gif, Positie);
            Uitvoer.Write(Gif, DataStart, Positie - DataStart);
            return true;
        }

        /// <summary>
        /// Writes the trailer and closes the file.
        /// </summary>
        public bool Finish()
        {
            if (Uitvoer == null)
            {
                return false;
            }
            Uitvoer.WriteByte(0x3B);
            Uitvoer.Flush();
            Uitvoer.Close();
            Uitvoer = null;
            EersteFrame = true;
            return true;
        }

        // Position just after the sub-blocks starting at positie (after the 0 terminator).
        private static int SubblokkenOverslaan(byte[] gif, int positie)
        {
            while (gif[positie] != 0)
            {
                positie += gif[positie] + 1;
            }
            return positie + 1;
        }

        private void Schrijven(byte[] bytes)
        {
            Uitvoer.Write(bytes, 0, bytes.Length);
        }
    }
}
