// Staat in voor de rekenkern van de maker (engine\RainTools Engine.exe): de voorzieningen en relaties
// uit systeem.xml en de waterbalans die per tijdstap over hen gerekend wordt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace RainToolsEngine
{
    /// <summary>
    /// Alle voorzieningen van één simulatiemap, met de relaties tussen hen.
    /// </summary>
    class Systeem
    {
        public List<Voorziening> Voorzieningen = new List<Voorziening>();
        // Alleen de relaties naar een andere voorziening; die krijgen een nummer (nr_rel).
        public List<Relatie> Relaties = new List<Relatie>();

        public Systeem(string Map)
        {
            XmlDocument Xml = new XmlDocument();
            Xml.Load(Path.Combine(Map, "systeem.xml"));
            foreach (XmlElement Node in Xml.SelectNodes("//Voorzieningen/Voorziening"))
            {
                Voorzieningen.Add(new Voorziening(Node, Map));
            }
            // Relaties worden vanaf 1 genummerd in de volgorde van de bst_-elementen in systeem.xml die
            // naar een voorziening wijzen: een letter en drie cijfers, zoals E005, G005 of K003D.
            // RelatiesInlezen (MainWindow.ResultatenInlezen.cs) nummert op dezelfde manier. "R" (rioolwaterzuivering)
            // en "O" (oppervlaktewater) voeren af uit het systeem en krijgen geen nummer.
            foreach (Voorziening Voorziening in Voorzieningen)
            {
                foreach (Relatie Afvoer in Voorziening.Afvoeren)
                {
                    int? Doel = Relatie.Doel(Afvoer.Code);
                    if (Doel.HasValue)
                    {
                        Afvoer.Nummer = Relaties.Count + 1;
                        Afvoer.Naar = Voorzieningen.FirstOrDefault(Bestemming => Bestemming.Nr == Doel.Value);
                        Relaties.Add(Afvoer);
                    }
                }
            }
        }

        /// <summary>
        /// Eén tijdstap van Duur minuten met neerslag en verdamping in mm over die stap. De voorzieningen
        /// worden in de volgorde van systeem.xml doorgerekend; water dat naar een andere voorziening gaat,
        /// komt daar meteen in de berging.
        /// </summary>
        public void Stap(double Neerslag, double Verdamping, double Duur)
        {
            foreach (Relatie Relatie in Relaties)
            {
                Relatie.Actueel = 0;
            }

            foreach (Voorziening Voorziening in Voorzieningen)
            {
                // Neerslag op het afvoerend oppervlak.
                double Regen = Neerslag * Voorziening.RegenOppervlak / 1000;
                Voorziening.Berging += Regen;
                Voorziening.Tel("Inl.nsl", Regen);

                if (Voorziening.RegenOppervlak > 0)
                {
                    // Referentieneerslag: op het referentieoppervlak, alleen voor voorzieningen die neerslag krijgen.
                    Voorziening.Tel("Inl.nsl_ref", Neerslag * Voorziening.RefOppervlak / 1000);

                    // Verdamping van het afvoerend oppervlak: eerst water op maaiveld, dan uit de berging.
                    double Potentieel = Verdamping * Voorziening.Par("vdp_fct", 1) * Voorziening.RegenOppervlak / 1000;
                    double UitMaaiveld = Math.Min(Voorziening.Maaiveld, Potentieel);
                    Voorziening.Maaiveld -= UitMaaiveld;
                    Voorziening.Tel("Inl.vdp", UitMaaiveld);
                    double UitBerging = Math.Min(Voorziening.Berging, Potentieel - UitMaaiveld);
                    Voorziening.Berging -= UitBerging;
                    Voorziening.Tel("Vrz.vdp", UitBerging);
                }

                // Infiltratie naar de ondergrond: ku_vrt in mm/dag over het bodemoppervlak.
                if (Voorziening.Heeft("ku_vrt"))
                {
                    double Infiltratie = Math.Min(Voorziening.Berging, Voorziening.Par("ku_vrt", 0) / 1440 * Duur * Voorziening.BodemOppervlak / 1000);
                    Voorziening.Berging -= Infiltratie;
                    Voorziening.Tel("Vrz.inf", Infiltratie);
                }

                // Lediging (bst_led): wat boven led1_aan (mm) staat, met deb_led (mm/uur) maal de
                // debiet-hoogterelatie; een negatieve deb_led is onbegrensd, zonder deb_led geen lediging, behalve naar
                // een gekoppelde berging ("G", zoals Rekenen een toplaag van type N aan zijn fundering koppelt): die is onbegrensd.
                // Naar een andere voorziening niet meer dan daar nog in de berging past.
                foreach (Relatie Afvoer in Voorziening.Afvoeren.Where(Relatie => Relatie.Soort.Equals("led") && (Voorziening.Heeft("deb_led") || Relatie.Code.StartsWith("G"))))
                {
                    double Beschikbaar = Math.Max(0, Voorziening.Berging - Voorziening.Par("led1_aan", 0) * Voorziening.RefOppervlak / 1000);
                    if (Afvoer.Naar != null)
                    {
                        Beschikbaar = Math.Min(Beschikbaar, Math.Max(0, Afvoer.Naar.Capaciteit - Afvoer.Naar.Berging));
                    }
                    double Debiet = Voorziening.Par("deb_led", Afvoer.Code.StartsWith("G") ? -1 : 0);
                    double Volume = Beschikbaar;
                    if (Debiet >= 0)
                    {
                        double Vraag = Debiet / 60 * Duur * Voorziening.RefOppervlak / 1000;
                        Voorziening.Tel("Vrz.led_ref", Vraag);
                        Volume = Math.Min(Beschikbaar, Vraag * Voorziening.DebietFactor());
                    }
                    Voorziening.Berging -= Volume;
                    Voorziening.Tel("Vrz.led", Volume);
                    Voorziening.Tel("Vrz.led1", Volume);
                    Afvoeren(Afvoer, Volume, Duur);
                }

                // Afvoer (bst_led2): al het water boven led2_aan (mm), van maaiveld en uit de berging,
                // met deb_led2 (mm/uur); -1 en -99 betekenen onbegrensd.
                foreach (Relatie Afvoer in Voorziening.Afvoeren.Where(Relatie => Relatie.Soort.Equals("led2")))
                {
                    double Beschikbaar = Math.Max(0, Voorziening.Berging + Voorziening.Maaiveld - Voorziening.Par("led2_aan", 0) * Voorziening.RefOppervlak / 1000);
                    double Debiet = Voorziening.Par("deb_led2", -1);
                    double Volume = Debiet >= 0 ? Math.Min(Beschikbaar, Debiet / 60 * Duur * Voorziening.RefOppervlak / 1000) : Beschikbaar;
                    double UitMaaiveld = Math.Min(Voorziening.Maaiveld, Volume);
                    Voorziening.Maaiveld -= UitMaaiveld;
                    Voorziening.Berging -= Volume - UitMaaiveld;
                    Voorziening.Tel("Vrz.led", Volume);
                    Voorziening.Tel("Vrz.led2", Volume);
                    Afvoeren(Afvoer, Volume, Duur);
                }

                Voorziening.Verdelen();

                // Overloop (bst_ovl): water op maaiveld boven de berging op straat (brg_wos). Met deb_ovl
                // (mm/uur) of een overstortbreedte elm_ovl (mm) begrensd, anders onbegrensd.
                foreach (Relatie Afvoer in Voorziening.Afvoeren.Where(Relatie => Relatie.Soort.Equals("ovl")))
                {
                    double Beschikbaar = Math.Max(0, Voorziening.Maaiveld - Voorziening.WosCapaciteit);
                    double Volume = Beschikbaar;
                    if (Voorziening.Par("deb_ovl", -1) > 0)
                    {
                        Volume = Math.Min(Beschikbaar, Voorziening.Par("deb_ovl", -1) / 60 * Duur * Voorziening.RefOppervlak / 1000);
                    }
                    else if (Voorziening.Par("elm_ovl", 0) > 0 && Voorziening.MaaiveldOppervlak > 0)
                    {
                        // Overstortformule Q = 1,7 b h^1,5 (m3/s), h de waterhoogte boven de straatberging.
                        double Waterhoogte = Beschikbaar / Voorziening.MaaiveldOppervlak;
                        Volume = Math.Min(Beschikbaar, 1.7 * Voorziening.Par("elm_ovl", 0) / 1000 * Math.Pow(Waterhoogte, 1.5) * Duur * 60);
                    }
                    Voorziening.Maaiveld -= Volume;
                    Voorziening.Tel("Vrz.ovl", Volume);
                    Afvoeren(Afvoer, Volume, Duur);
                }

                // Doorlaat (bst_drl): uitwisseling van water op maaiveld door een buis met diameter
                // drl_hoogte (mm), van het hoogste naar het laagste peil boven de drempel; bij drl_type -3
                // houdt een klep de stroming terug naar deze voorziening tegen.
                foreach (Relatie Afvoer in Voorziening.Afvoeren.Where(Relatie => Relatie.Soort.Equals("drl") && Relatie.Naar != null))
                {
                    Voorziening Doel = Afvoer.Naar;
                    double PeilVan = Voorziening.Peil();
                    double PeilNaar = Doel.Peil();
                    double Drempel = Math.Max(Voorziening.Par("drl_drempel_h", 0), Voorziening.Par("drl_drempel_h_c", 0));
                    double Hoogste = Math.Max(PeilVan, PeilNaar);
                    double Verschil = Math.Abs(PeilVan - PeilNaar);
                    if (Hoogste <= Drempel || Verschil <= 0 || Voorziening.MaaiveldOppervlak <= 0 || Doel.MaaiveldOppervlak <= 0)
                    {
                        continue;
                    }
                    if (PeilNaar > PeilVan && Voorziening.Par("drl_type", 0) == -3)
                    {
                        continue;
                    }

                    double Diameter = Voorziening.Par("drl_hoogte", 0) / 1000;
                    double Volume = 0.6 * Math.PI * Diameter * Diameter / 4 * Math.Sqrt(2 * 9.81 * Math.Min(Verschil, Hoogste - Drempel)) * Duur * 60;
                    // Niet verder dan tot gelijke peilen.
                    Volume = Math.Min(Volume, Verschil * Voorziening.MaaiveldOppervlak * Doel.MaaiveldOppervlak / (Voorziening.MaaiveldOppervlak + Doel.MaaiveldOppervlak));
                    Voorziening Bron = PeilVan > PeilNaar ? Voorziening : Doel;
                    Volume = Math.Min(Volume, Bron.Maaiveld);
                    double Richting = Bron == Voorziening ? 1 : -1;

                    Bron.Maaiveld -= Volume;
                    (Bron == Voorziening ? Doel : Voorziening).Maaiveld += Volume;
                    Voorziening.Tel("Vrz.drl", Richting * Volume);
                    Doel.Tel("Vrz.drl", -Richting * Volume);
                    Afvoer.Volume += Richting * Volume;
                    Afvoer.Actueel += Richting * Volume / (Duur * 60) * 1000;
                }
            }

            // Wat in deze stap binnenkwam bij een voorziening die al aan de beurt was, komt nu op maaiveld
            // als de berging vol is, zodat de toestand aan het eind van de stap klopt.
            foreach (Voorziening Voorziening in Voorzieningen)
            {
                Voorziening.Verdelen();
            }
        }

        static void Afvoeren(Relatie Afvoer, double Volume, double Duur)
        {
            if (Volume <= 0)
            {
                return;
            }
            Afvoer.Volume += Volume;
            Afvoer.Actueel += Volume / (Duur * 60) * 1000;
            if (Afvoer.Naar != null)
            {
                Afvoer.Naar.Berging += Volume;
                Afvoer.Naar.Tel("Vrz.in", Volume);
            }
        }
    }

    /// <summary>
    /// Eén bst_-element van een voorziening: lediging (led), afvoer (led2), overloop (ovl) of doorlaat (drl).
    /// </summary>
    class Relatie
    {
        public int Nummer;
        public Voorziening Naar;
        public string Soort;
        public string Code;
        // Debiet in l/s in de laatste stap en het opgetelde volume in m3 (van de voorziening naar Naar).
        public double Actueel;
        public double Volume;

        /// <summary>Het voorzieningnummer in een code als E005, G005 of K003D; null voor R, O en andere.</summary>
        public static int? Doel(string Code)
        {
            if (Code.Length >= 4 && char.IsLetter(Code[0]) && int.TryParse(Code.Substring(1, 3), NumberStyles.None, CultureInfo.InvariantCulture, out int Nummer)
                && (Code.Length == 4 || Code.Substring(4).Equals("D")))
            {
                return Nummer;
            }
            return null;
        }
    }

    /// <summary>
    /// Eén voorziening uit systeem.xml met haar toestand: water in de berging (m3) en op maaiveld (m3).
    /// </summary>
    class Voorziening
    {
        public int Nr;
        public List<Relatie> Afvoeren = new List<Relatie>();
        // Oppervlakken in m2, capaciteiten in m3.
        public double RegenOppervlak;
        public double RefOppervlak;
        public double MaaiveldOppervlak;
        public double BodemOppervlak;
        public double Capaciteit;
        public double WosCapaciteit;
        public double Berging;
        public double Maaiveld;

        // Bij een naam die vaker voorkomt, telt de laatste (zoals Rekenen ze na elkaar schrijft).
        readonly Dictionary<string, string> Waarden = new Dictionary<string, string>();
        readonly Dictionary<string, double> Totalen = new Dictionary<string, double>();
        readonly List<KeyValuePair<double, double>> DebietHoogte = new List<KeyValuePair<double, double>>();

        public Voorziening(XmlElement Node, string Map)
        {
            Nr = int.Parse(Node.GetAttribute("nr"), CultureInfo.InvariantCulture);
            foreach (XmlElement Kind in Node.ChildNodes.OfType<XmlElement>())
            {
                Waarden[Kind.Name] = Kind.InnerText.Trim();
                if (Kind.Name.StartsWith("bst_"))
                {
                    Afvoeren.Add(new Relatie { Soort = Kind.Name.Substring(4), Code = Kind.InnerText.Trim() });
                }
            }

            RegenOppervlak = Par("afv_opp", 0);
            RefOppervlak = Par("ref_opp", 0) > 0 ? Par("ref_opp", 0) : RegenOppervlak;
            MaaiveldOppervlak = RegenOppervlak > 0 ? RegenOppervlak : RefOppervlak;
            BodemOppervlak = RefOppervlak;
            // Berging: de volume-hoogterelatie (vol_hgt_fNNN.xml, maal de porositeit) als die er is,
            // anders brg_bak (mm) over het referentieoppervlak.
            Capaciteit = Par("brg_bak", 0) * RefOppervlak / 1000;
            string VolumeHoogte = Path.Combine(Map, $"vol_hgt_f{Nr.ToString("D3")}.xml");
            if (File.Exists(VolumeHoogte))
            {
                XmlDocument Xml = new XmlDocument();
                Xml.Load(VolumeHoogte);
                double Volume = Program.Getal(Xml.SelectSingleNode("//Maxima/Vol_max").InnerText);
                // Bij een voorziening met een peil loopt de tabel door tot NAP +100 m (H_max_NAP 100),
                // alleen om hem naar boven open te houden; HoogteRelatiesInlezen laat die laatste stap ook
                // vallen. De berging reikt dan tot de stap ervoor: het maaiveld van de voorziening.
                XmlNodeList Stappen = Xml.SelectNodes("//Volume_h/Stap");
                if (Program.Getal(Xml.SelectSingleNode("//Maxima/H_max_NAP").InnerText) == 100 && Stappen.Count > 1)
                {
                    Volume = Program.Getal(Stappen[Stappen.Count - 2]["F_volume"].InnerText);
                }
                Capaciteit = Math.Max(0, Volume) * Par("elm_por", 1);
                BodemOppervlak = Program.Getal(Xml.SelectSingleNode("//Maxima/Opp_vrt_max").InnerText);
            }
            WosCapaciteit = Par("brg_wos", 0) * MaaiveldOppervlak / 1000;

            string DebietPad = Path.Combine(Map, $"dbt_hgt_{Nr.ToString("D3")}_led.xml");
            if (File.Exists(DebietPad))
            {
                XmlDocument Xml = new XmlDocument();
                Xml.Load(DebietPad);
                foreach (XmlNode Stap in Xml.SelectNodes("/Debiet_h/Stap"))
                {
                    DebietHoogte.Add(new KeyValuePair<double, double>(Program.Getal(Stap["F_hoogte"].InnerText), Program.Getal(Stap["F_debiet"].InnerText)));
                }
            }
        }

        public bool Heeft(string Naam)
        {
            return Waarden.ContainsKey(Naam);
        }

        public double Par(string Naam, double Standaard)
        {
            return Waarden.TryGetValue(Naam, out string Tekst) && !string.IsNullOrEmpty(Tekst) ? Program.Getal(Tekst) : Standaard;
        }

        public void Tel(string Naam, double Volume)
        {
            Totalen.TryGetValue(Naam, out double Totaal);
            Totalen[Naam] = Totaal + Volume;
        }

        /// <summary>
        /// Fractie van deb_led bij de huidige vulling, uit dbt_hgt_NNN_led.xml (lineair geïnterpoleerd);
        /// zonder die relatie 1.
        /// </summary>
        public double DebietFactor()
        {
            if (DebietHoogte.Count == 0 || Capaciteit <= 0)
            {
                return 1;
            }
            double Vulling = Math.Min(1, Berging / Capaciteit);
            for (int Index = 1; Index < DebietHoogte.Count; Index++)
            {
                if (Vulling <= DebietHoogte[Index].Key)
                {
                    KeyValuePair<double, double> Onder = DebietHoogte[Index - 1];
                    KeyValuePair<double, double> Boven = DebietHoogte[Index];
                    return Boven.Key > Onder.Key ? Onder.Value + (Boven.Value - Onder.Value) * (Vulling - Onder.Key) / (Boven.Key - Onder.Key) : Boven.Value;
                }
            }
            return DebietHoogte[DebietHoogte.Count - 1].Value;
        }

        /// <summary>Wat boven de capaciteit staat, gaat op maaiveld; water op maaiveld zakt terug waar plaats is.</summary>
        public void Verdelen()
        {
            if (Berging > Capaciteit)
            {
                Maaiveld += Berging - Capaciteit;
                Berging = Capaciteit;
            }
            else if (Maaiveld > 0)
            {
                double Terug = Math.Min(Maaiveld, Capaciteit - Berging);
                Maaiveld -= Terug;
                Berging += Terug;
            }
        }

        /// <summary>Waterpeil op maaiveld in m: mvd_niv (mm) plus de waterhoogte daarop.</summary>
        public double Peil()
        {
            return Par("mvd_niv", 0) / 1000 + (MaaiveldOppervlak > 0 ? Maaiveld / MaaiveldOppervlak : 0);
        }

        /// <summary>De uitvoerwaarde met deze naam: opgetelde volumes, of de toestand aan het eind van de stap.</summary>
        public double Waarde(string Naam)
        {
            double Waterhoogte = MaaiveldOppervlak > 0 ? Maaiveld / MaaiveldOppervlak * 1000 : 0;
            switch (Naam)
            {
                case "Vrz.brg_sys":
                    return Berging;
                case "Vrz.vcht":
                    return Math.Min(Berging, Par("led1_aan", 0) * RefOppervlak / 1000);
                case "Vrz.brg_wos":
                    return Math.Min(Maaiveld, WosCapaciteit);
                case "Vrz.brg_lst":
                    return Math.Max(0, Maaiveld - WosCapaciteit);
                case "Vrz.wos":
                    return Waterhoogte;
                case "Vrz.mvd":
                    return Par("mvd_niv", 0) + Waterhoogte;
                default:
                    Totalen.TryGetValue(Naam, out double Totaal);
                    return Totaal;
            }
        }
    }
}
