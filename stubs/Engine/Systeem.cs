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
    public class Systeem
    {
        public List<Voorziening> Voorzieningen = new List<Voorziening>();
        // Alleen de relaties naar een andere voorziening; die krijgen een nummer (nr_rel).
        public List<Relatie> Relaties = new List<Relatie>();

        public Systeem(string map)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(Path.Combine(map, "systeem.xml"));
            foreach (XmlElement node in xml.SelectNodes("//Voorzieningen/Voorziening"))
            {
                Voorzieningen.Add(new Voorziening(node, map));
            }
            // Relaties worden vanaf 1 genummerd in de volgorde van de bst_-elementen in systeem.xml die
            // naar een voorziening wijzen: een letter en drie cijfers, zoals E005, G005 of K003D.
            // RelatiesInlezen (MainWindow.9.xaml.cs) nummert op dezelfde manier. "R" (rioolwaterzuivering)
            // en "O" (oppervlaktewater) voeren af uit het systeem en krijgen geen nummer.
            foreach (Voorziening voorziening in Voorzieningen)
            {
                foreach (Relatie afvoer in voorziening.Afvoeren)
                {
                    int? doel = Relatie.Doel(afvoer.Code);
                    if (doel.HasValue)
                    {
                        afvoer.Nummer = Relaties.Count + 1;
                        afvoer.Naar = Voorzieningen.FirstOrDefault(Voorziening => Voorziening.Nr == doel.Value);
                        Relaties.Add(afvoer);
                    }
                }
            }
        }

        /// <summary>
        /// Eén tijdstap van dt minuten met neerslag en verdamping in mm over die stap. De voorzieningen
        /// worden in de volgorde van systeem.xml doorgerekend; water dat naar een andere voorziening gaat,
        /// komt daar meteen in de berging.
        /// </summary>
        public void Stap(double neerslag, double verdamping, double dt)
        {
            foreach (Relatie relatie in Relaties) { relatie.Actueel = 0; }

            foreach (Voorziening v in Voorzieningen)
            {
                // Neerslag op het afvoerend oppervlak.
                double regen = neerslag * v.RegenOppervlak / 1000;
                v.Berging += regen;
                v.Tel("Inl.nsl", regen);
                // Referentieneerslag: op het referentieoppervlak, alleen voor voorzieningen die neerslag krijgen.
                if (v.RegenOppervlak > 0) { v.Tel("Inl.nsl_ref", neerslag * v.RefOppervlak / 1000); }

                // Verdamping van het afvoerend oppervlak: eerst water op maaiveld, dan uit de berging.
                if (v.RegenOppervlak > 0)
                {
                    double potentieel = verdamping * v.Par("vdp_fct", 1) * v.RegenOppervlak / 1000;
                    double uitMaaiveld = Math.Min(v.Maaiveld, potentieel);
                    v.Maaiveld -= uitMaaiveld;
                    v.Tel("Inl.vdp", uitMaaiveld);
                    double uitBerging = Math.Min(v.Berging, potentieel - uitMaaiveld);
                    v.Berging -= uitBerging;
                    v.Tel("Vrz.vdp", uitBerging);
                }

                // Infiltratie naar de ondergrond: ku_vrt in mm/dag over het bodemoppervlak.
                if (v.Heeft("ku_vrt"))
                {
                    double infiltratie = Math.Min(v.Berging, v.Par("ku_vrt", 0) / 1440 * dt * v.BodemOppervlak / 1000);
                    v.Berging -= infiltratie;
                    v.Tel("Vrz.inf", infiltratie);
                }

                // Lediging (bst_led): wat boven led1_aan (mm) staat, met deb_led (mm/uur) maal de
                // debiet-hoogterelatie; een negatieve deb_led is onbegrensd, zonder deb_led geen lediging, behalve naar
                // een gekoppelde berging ("G", zoals Rekenen een toplaag van type N aan zijn fundering koppelt): die is onbegrensd.
                // Naar een andere voorziening niet meer dan daar nog in de berging past.
                foreach (Relatie afvoer in v.Afvoeren.Where(Afvoer => Afvoer.Soort.Equals("led") && (v.Heeft("deb_led") || Afvoer.Code.StartsWith("G"))))
                {
                    double beschikbaar = Math.Max(0, v.Berging - v.Par("led1_aan", 0) * v.RefOppervlak / 1000);
                    if (afvoer.Naar != null) { beschikbaar = Math.Min(beschikbaar, Math.Max(0, afvoer.Naar.Capaciteit - afvoer.Naar.Berging)); }
                    double debiet = v.Par("deb_led", afvoer.Code.StartsWith("G") ? -1 : 0);
                    double volume = beschikbaar;
                    if (debiet >= 0)
                    {
                        double vraag = debiet / 60 * dt * v.RefOppervlak / 1000;
                        v.Tel("Vrz.led_ref", vraag);
                        volume = Math.Min(beschikbaar, vraag * v.DebietFactor());
                    }
                    v.Berging -= volume;
                    v.Tel("Vrz.led", volume);
                    v.Tel("Vrz.led1", volume);
                    Afvoeren(afvoer, volume, dt);
                }

                // Afvoer (bst_led2): al het water boven led2_aan (mm), van maaiveld en uit de berging,
                // met deb_led2 (mm/uur); -1 en -99 betekenen onbegrensd.
                foreach (Relatie afvoer in v.Afvoeren.Where(Afvoer => Afvoer.Soort.Equals("led2")))
                {
                    double beschikbaar = Math.Max(0, v.Berging + v.Maaiveld - v.Par("led2_aan", 0) * v.RefOppervlak / 1000);
                    double debiet = v.Par("deb_led2", -1);
                    double volume = debiet >= 0 ? Math.Min(beschikbaar, debiet / 60 * dt * v.RefOppervlak / 1000) : beschikbaar;
                    double uitMaaiveld = Math.Min(v.Maaiveld, volume);
                    v.Maaiveld -= uitMaaiveld;
                    v.Berging -= volume - uitMaaiveld;
                    v.Tel("Vrz.led", volume);
                    v.Tel("Vrz.led2", volume);
                    Afvoeren(afvoer, volume, dt);
                }

                v.Verdelen();

                // Overloop (bst_ovl): water op maaiveld boven de berging op straat (brg_wos). Met deb_ovl
                // (mm/uur) of een overstortbreedte elm_ovl (mm) begrensd, anders onbegrensd.
                foreach (Relatie afvoer in v.Afvoeren.Where(Afvoer => Afvoer.Soort.Equals("ovl")))
                {
                    double beschikbaar = Math.Max(0, v.Maaiveld - v.WosCapaciteit);
                    double volume = beschikbaar;
                    if (v.Par("deb_ovl", -1) > 0)
                    {
                        volume = Math.Min(beschikbaar, v.Par("deb_ovl", -1) / 60 * dt * v.RefOppervlak / 1000);
                    }
                    else if (v.Par("elm_ovl", 0) > 0 && v.MaaiveldOppervlak > 0)
                    {
                        // Overstortformule Q = 1,7 b h^1,5 (m3/s), h de waterhoogte boven de straatberging.
                        double h = beschikbaar / v.MaaiveldOppervlak;
                        volume = Math.Min(beschikbaar, 1.7 * v.Par("elm_ovl", 0) / 1000 * Math.Pow(h, 1.5) * dt * 60);
                    }
                    v.Maaiveld -= volume;
                    v.Tel("Vrz.ovl", volume);
                    Afvoeren(afvoer, volume, dt);
                }

                // Doorlaat (bst_drl): uitwisseling van water op maaiveld door een buis met diameter
                // drl_hoogte (mm), van het hoogste naar het laagste peil boven de drempel; bij drl_type -3
                // houdt een klep de stroming terug naar deze voorziening tegen.
                foreach (Relatie afvoer in v.Afvoeren.Where(Afvoer => Afvoer.Soort.Equals("drl") && Afvoer.Naar != null))
                {
                    Voorziening doel = afvoer.Naar;
                    double peilVan = v.Peil(), peilNaar = doel.Peil();
                    double drempel = Math.Max(v.Par("drl_drempel_h", 0), v.Par("drl_drempel_h_c", 0));
                    double hoogste = Math.Max(peilVan, peilNaar);
                    double verschil = Math.Abs(peilVan - peilNaar);
                    if (hoogste <= drempel || verschil <= 0 || v.MaaiveldOppervlak <= 0 || doel.MaaiveldOppervlak <= 0) { continue; }
                    if (peilNaar > peilVan && v.Par("drl_type", 0) == -3) { continue; }

                    double diameter = v.Par("drl_hoogte", 0) / 1000;
                    double volume = 0.6 * Math.PI * diameter * diameter / 4 * Math.Sqrt(2 * 9.81 * Math.Min(verschil, hoogste - drempel)) * dt * 60;
                    // Niet verder dan tot gelijke peilen.
                    volume = Math.Min(volume, verschil * v.MaaiveldOppervlak * doel.MaaiveldOppervlak / (v.MaaiveldOppervlak + doel.MaaiveldOppervlak));
                    Voorziening bron = peilVan > peilNaar ? v : doel;
                    volume = Math.Min(volume, bron.Maaiveld);
                    double richting = bron == v ? 1 : -1;

                    bron.Maaiveld -= volume;
                    (bron == v ? doel : v).Maaiveld += volume;
                    v.Tel("Vrz.drl", richting * volume);
                    doel.Tel("Vrz.drl", -richting * volume);
                    afvoer.Volume += richting * volume;
                    afvoer.Actueel += richting * volume / (dt * 60) * 1000;
                }
            }

            // Wat in deze stap binnenkwam bij een voorziening die al aan de beurt was, komt nu op maaiveld
            // als de berging vol is, zodat de toestand aan het eind van de stap klopt.
            foreach (Voorziening v in Voorzieningen) { v.Verdelen(); }
        }

        static void Afvoeren(Relatie afvoer, double volume, double dt)
        {
            if (volume <= 0) { return; }
            afvoer.Volume += volume;
            afvoer.Actueel += volume / (dt * 60) * 1000;
            if (afvoer.Naar != null)
            {
                afvoer.Naar.Berging += volume;
                afvoer.Naar.Tel("Vrz.in", volume);
            }
        }
    }

    /// <summary>
    /// Eén bst_-element van een voorziening: lediging (led), afvoer (led2), overloop (ovl) of doorlaat (drl).
    /// </summary>
    public class Relatie
    {
        public int Nummer;
        public Voorziening Van;
        public Voorziening Naar;
        public string Soort;
        public string Code;
        // Debiet in l/s in de laatste stap en het opgetelde volume in m3 (Van naar Naar).
        public double Actueel;
        public double Volume;

        /// <summary>Het voorzieningnummer in een code als E005, G005 of K003D; null voor R, O en andere.</summary>
        public static int? Doel(string code)
        {
            if (code.Length >= 4 && char.IsLetter(code[0]) && int.TryParse(code.Substring(1, 3), NumberStyles.None, CultureInfo.InvariantCulture, out int nummer)
                && (code.Length == 4 || code.Substring(4).Equals("D")))
            {
                return nummer;
            }
            return null;
        }
    }

    /// <summary>
    /// Eén voorziening uit systeem.xml met haar toestand: water in de berging (m3) en op maaiveld (m3).
    /// </summary>
    public class Voorziening
    {
        public int Nr;
        public string Groep;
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
        readonly Dictionary<string, string> waarden = new Dictionary<string, string>();
        readonly Dictionary<string, double> totalen = new Dictionary<string, double>();
        readonly List<KeyValuePair<double, double>> debietHoogte = new List<KeyValuePair<double, double>>();

        public Voorziening(XmlElement node, string map)
        {
            Nr = int.Parse(node.GetAttribute("nr"), CultureInfo.InvariantCulture);
            foreach (XmlElement kind in node.ChildNodes.OfType<XmlElement>())
            {
                waarden[kind.Name] = kind.InnerText.Trim();
                if (kind.Name.StartsWith("bst_"))
                {
                    Afvoeren.Add(new Relatie { Van = this, Soort = kind.Name.Substring(4), Code = kind.InnerText.Trim() });
                }
            }
            Groep = waarden.TryGetValue("groep", out string groep) ? groep : string.Empty;

            RegenOppervlak = Par("afv_opp", 0);
            RefOppervlak = Par("ref_opp", 0) > 0 ? Par("ref_opp", 0) : RegenOppervlak;
            MaaiveldOppervlak = RegenOppervlak > 0 ? RegenOppervlak : RefOppervlak;
            BodemOppervlak = RefOppervlak;
            // Berging: de volume-hoogterelatie (vol_hgt_fNNN.xml, maal de porositeit) als die er is,
            // anders brg_bak (mm) over het referentieoppervlak.
            Capaciteit = Par("brg_bak", 0) * RefOppervlak / 1000;
            string volumeHoogte = Path.Combine(map, $"vol_hgt_f{Nr.ToString("D3")}.xml");
            if (File.Exists(volumeHoogte))
            {
                XmlDocument xml = new XmlDocument();
                xml.Load(volumeHoogte);
                Capaciteit = Math.Max(0, Program.Getal(xml.SelectSingleNode("//Maxima/Vol_max").InnerText)) * Par("elm_por", 1);
                BodemOppervlak = Program.Getal(xml.SelectSingleNode("//Maxima/Opp_vrt_max").InnerText);
            }
            WosCapaciteit = Par("brg_wos", 0) * MaaiveldOppervlak / 1000;

            string debietPad = Path.Combine(map, $"dbt_hgt_{Nr.ToString("D3")}_led.xml");
            if (File.Exists(debietPad))
            {
                XmlDocument xml = new XmlDocument();
                xml.Load(debietPad);
                foreach (XmlNode stap in xml.SelectNodes("/Debiet_h/Stap"))
                {
                    debietHoogte.Add(new KeyValuePair<double, double>(Program.Getal(stap["F_hoogte"].InnerText), Program.Getal(stap["F_debiet"].InnerText)));
                }
            }
        }

        public bool Heeft(string naam) { return waarden.ContainsKey(naam); }

        public double Par(string naam, double standaard)
        {
            return waarden.TryGetValue(naam, out string tekst) && !string.IsNullOrEmpty(tekst) ? Program.Getal(tekst) : standaard;
        }

        public void Tel(string naam, double volume)
        {
            totalen.TryGetValue(naam, out double totaal);
            totalen[naam] = totaal + volume;
        }

        /// <summary>
        /// Fractie van deb_led bij de huidige vulling, uit dbt_hgt_NNN_led.xml (lineair geïnterpoleerd);
        /// zonder die relatie 1.
        /// </summary>
        public double DebietFactor()
        {
            if (debietHoogte.Count == 0 || Capaciteit <= 0) { return 1; }
            double vulling = Math.Min(1, Berging / Capaciteit);
            for (int i = 1; i < debietHoogte.Count; i++)
            {
                if (vulling <= debietHoogte[i].Key)
                {
                    KeyValuePair<double, double> a = debietHoogte[i - 1], b = debietHoogte[i];
                    return b.Key > a.Key ? a.Value + (b.Value - a.Value) * (vulling - a.Key) / (b.Key - a.Key) : b.Value;
                }
            }
            return debietHoogte[debietHoogte.Count - 1].Value;
        }

        /// <summary>Wat boven de capaciteit staat, gaat op maaiveld; water op maaiveld zakt terug waar plaats is.</summary>
        public void Verdelen()
        {
            if (Berging > Capaciteit) { Maaiveld += Berging - Capaciteit; Berging = Capaciteit; }
            else if (Maaiveld > 0) { double terug = Math.Min(Maaiveld, Capaciteit - Berging); Maaiveld -= terug; Berging += terug; }
        }

        /// <summary>Waterpeil op maaiveld in m: mvd_niv (mm) plus de waterhoogte daarop.</summary>
        public double Peil()
        {
            return Par("mvd_niv", 0) / 1000 + (MaaiveldOppervlak > 0 ? Maaiveld / MaaiveldOppervlak : 0);
        }

        /// <summary>De uitvoerwaarde met deze naam: opgetelde volumes, of de toestand aan het eind van de stap.</summary>
        public double Waarde(string naam)
        {
            double waterhoogte = MaaiveldOppervlak > 0 ? Maaiveld / MaaiveldOppervlak * 1000 : 0;
            switch (naam)
            {
                case "Vrz.brg_sys": return Berging;
                case "Vrz.vcht": return Math.Min(Berging, Par("led1_aan", 0) * RefOppervlak / 1000);
                case "Vrz.brg_wos": return Math.Min(Maaiveld, WosCapaciteit);
                case "Vrz.brg_lst": return Math.Max(0, Maaiveld - WosCapaciteit);
                case "Vrz.wos": return waterhoogte;
                case "Vrz.mvd": return Par("mvd_niv", 0) + waterhoogte;
                default:
                    totalen.TryGetValue(naam, out double totaal);
                    return totaal;
            }
        }
    }
}
