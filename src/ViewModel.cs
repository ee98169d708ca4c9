/*
 * Builds the whole default model in one constructor: twelve plot layouts, nineteen surface
 * elements with their groups and layer components, small lookup lists, four legends, series and
 * Bui settings, result series names and four chart series lists. Entries refer to each other by
 * index, so the collections are created in dependency order. IndelingGroepen comes before
 * ElementGroepen, ElementGroepen and Onderdelen come before Elementen, OnderwaterElementGroepen
 * comes before OnderwaterElementen, and Elementen comes before the one link set after it. Buien,
 * ResultatenCollectie, ElementTypen and ResultaatTabellen start as empty collections. Everything
 * is exposed through public auto-properties with getters and setters.
 */
using Microsoft.Maps.MapControl.WPF;
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Media;

namespace Perceel
{
    /// <summary>
    /// The only behaviour is in the constructor. Every property has a public setter, so a caller
    /// can replace a whole collection later. If that happens, the index-based links made in the
    /// constructor are not rebuilt: an element's Groep, ToplaagOnderdeel or FunderingOnderdeel, and
    /// the DoorlaatBestemming on terras, keep pointing at objects from the original collections.
    /// </summary>
    public class ViewModel
    {

        /// <summary>
        /// The order of the blocks matters because each initializer reads earlier collections by
        /// index, such as ElementGroepen[2] or Onderdelen[4]. Moving a block above the one it reads
        /// would read a property that has not been assigned yet. Adding, removing or reordering
        /// entries in IndelingGroepen, ElementGroepen, Onderdelen or Elementen shifts every later
        /// index. Every reference by index then picks up a different object without any error.
        /// </summary>
        public ViewModel()
        {
            // The version is held as text, so "2.20" keeps its trailing zero; stored as a number
            // it would become 2.2. Only the version is set here, and every other setting keeps the
            // Instellingen default.
            Instellingen = new Instellingen()
            {
                VersieNummer = "2.20"
            };
            ResultaatInstellingen = new ResultaatInstellingen();

            // Twelve layouts, each with its own newly created Element objects. These carry only a
            // description and, for some, an Actief state or an oprit option. They are separate
            // instances from the fully configured entries in Elementen, though every description
            // repeats one used there exactly. Every layout lists oprit, grindstrook,
            // infiltratievoorziening and benuttingstank. No layout lists any of the five Elementen
            // entries marked Schakelbaar = false: straat, dak voor, dak achter, terras and tuin
            // achter. The lists hold between six and ten entries, and layout "11" has the most.
            this.Schematiseringen = new ObservableCollection<Schematisering>()
            {
                new Schematisering  {
                    // Naam is a string from "0" to "11", and the tile file number is always one
                    // higher: layout "0" loads tegels/1.png and layout "11" loads tegels/12.png
                    // from the application's pack resources. On the oprit entry, OptieWaarde is
                    // "lang" in layouts 0 to 4, "kort" in 5 to 7 and unset in 8 to 11. Actief is
                    // set false on oprit only in layouts 2, 3 and 8 to 11; elsewhere it keeps the
                    // Element default.
                    Naam = "0",
                    Tegel = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/tegels/1.png")),
                    Elementen = new ObservableCollection<Element>()
                    {
                        new Element { Omschrijving = "tuin voor", Actief = false},
                        new Element { Omschrijving = "oprit", OptieWaarde = "lang"},
                        new Element { Omschrijving = "terras extra", Actief = false},
                        new Element { Omschrijving = "grindstrook", Actief = false},
                        new Element { Omschrijving = "infiltratievoorziening", Actief = false},
                        new Element { Omschrijving = "benuttingstank", Actief = false},
                        new Element { Omschrijving = "achterpad", Actief = false},
                    }
                },
                new Schematisering  {
                    Naam = "1",
                    Tegel = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/tegels/2.png")),
                    Elementen = new ObservableCollection<Element>()
                    {
                        new Element { Omschrijving = "tuin voor", Actief = false},
                        new Element { Omschrijving = "oprit", OptieWaarde = "lang"},
                        new Element { Omschrijving = "terras extra", Actief = false},
                        new Element { Omschrijving = "tuin extra", Actief = false},
                        new Element { Omschrijving = "grindstrook", Actief = false},
                        new Element { Omschrijving = "infiltratievoorziening", Actief = false},
                        new Element { Omschrijving = "benuttingstank", Actief = false},
                        new Element { Omschrijving = "achterpad", Actief = false},
                    }
                },
                new Schematisering  {
                    Naam = "2",
                    Tegel = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/tegels/3.png")),
                    Elementen = new ObservableCollection<Element>()
                    {
                        new Element { Omschrijving = "tuin voor", Actief = false},
                        new Element { Omschrijving = "oprit", Actief = false, OptieWaarde = "lang"},
                        new Element { Omschrijving = "terras extra", Actief = false},
                        new Element { Omschrijving = "tuin extra", Actief = false},
                        new Element { Omschrijving = "grindstrook", Actief = false},
                        new Element { Omschrijving = "infiltratievoorziening", Actief = false},
                        new Element { Omschrijving = "benuttingstank", Actief = false},
                    }
                },
                new Schematisering  {
                    Naam = "3",
                    Tegel = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/tegels/4.png")),
                    Elementen = new ObservableCollection<Element>()
                    {
                        new Element { Omschrijving = "tuin voor", Actief = false},
                        new Element { Omschrijving = "oprit", Actief = false, OptieWaarde = "lang"},
                        new Element { Omschrijving = "achterom", Actief = false},
                        new Element { Omschrijving = "terras extra", Actief = false},
                        new Element { Omschrijving = "tuin extra", Actief = false},
                        new Element { Omschrijving = "grindstrook", Actief = false},
                        new Element { Omschrijving = "infiltratievoorziening", Actief = false},
                        new Element { Omschrijving = "benuttingstank", Actief = false},
                    }
                },
                new Schematisering  {
                    Naam = "4",
                    Tegel = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/tegels/5.png")),
                    Elementen = new ObservableCollection<Element>()
                    {
                        new Element { Omschrijving = "oprit", OptieWaarde = "lang"},
                        new Element { Omschrijving = "terras extra", Actief = false},
                        new Element { Omschrijving = "grindstrook", Actief = false},
                        new Element { Omschrijving = "infiltratievoorziening", Actief = false},
                        new Element { Omschrijving = "benuttingstank", Actief = false},
                        new Element { Omschrijving = "achterpad", Actief = false},
                    }
                },
                new Schematisering  {
                    Naam = "5",
                    Tegel = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/tegels/6.png")),
                    Elementen = new ObservableCollection<Element>()
                    {
                        new Element { Omschrijving = "oprit", OptieWaarde = "kort"},
                        new Element { Omschrijving = "terras extra", Actief = false},
                        new Element { Omschrijving = "grindstrook", Actief = false},
                        new Element { Omschrijving = "infiltratievoorziening", Actief = false},
                        new Element { Omschrijving = "benuttingstank", Actief = false},
                        new Element { Omschrijving = "achterpad", Actief = false},
                    }
                },
                new Schematisering  {
                    Naam = "6",
                    Tegel = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/tegels/7.png")),
                    Elementen = new ObservableCollection<Element>()
                    {
                        new Element { Omschrijving = "oprit", OptieWaarde = "kort"},
                        new Element { Omschrijving = "dak bijgebouw", Actief = false},
                        new Element { Omschrijving = "terras extra", Actief = false},
                        new Element { Omschrijving = "grindstrook", Actief = false},
                        new Element { Omschrijving = "infiltratievoorziening", Actief = false},
                        new Element { Omschrijving = "benuttingstank", Actief = false},
                        new Element { Omschrijving = "achterpad", Actief = false},
                    }
                },
                new Schematisering  {
                    Naam = "7",
                    Tegel = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/tegels/8.png")),
                    Elementen = new ObservableCollection<Element>()
                    {
                        new Element { Omschrijving = "oprit", OptieWaarde = "kort"},
                        new Element { Omschrijving = "dak bijgebouw", Actief = false},
                        new Element { Omschrijving = "grindstrook", Actief = false},
                        new Element { Omschrijving = "infiltratievoorziening", Actief = false},
                        new Element { Omschrijving = "benuttingstank", Actief = false},
                        new Element { Omschrijving = "achterpad", Actief = false},
                    }
                },
                new Schematisering  {
                    Naam = "8",
                    Tegel = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/tegels/9.png")),
                    Elementen = new ObservableCollection<Element>()
                    {
                        new Element { Omschrijving = "groenstrook", Actief = false},
                        new Element { Omschrijving = "oprit", Actief = false},
                        new Element { Omschrijving = "dak garage", Actief = false},
                        new Element { Omschrijving = "grindstrook", Actief = false},
                        new Element { Omschrijving = "infiltratievoorziening", Actief = false},
                        new Element { Omschrijving = "benuttingstank", Actief = false},
                        new Element { Omschrijving = "achterpad", Actief = false},
                    }
                },
                new Schematisering  {
                    Naam = "9",
                    Tegel = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/tegels/10.png")),
                    Elementen = new ObservableCollection<Element>()
                    {
                        new Element { Omschrijving = "oprit", Actief = false},
                        new Element { Omschrijving = "dak garage", Actief = false},
                        new Element { Omschrijving = "terras extra", Actief = false},
                        new Element { Omschrijving = "tuin extra", Actief = false},
                        new Element { Omschrijving = "grindstrook", Actief = false},
                        new Element { Omschrijving = "infiltratievoorziening", Actief = false},
                        new Element { Omschrijving = "benuttingstank", Actief = false},
                        new Element { Omschrijving = "achterpad", Actief = false},
                    }
                },
                new Schematisering  {
                    Naam = "10",
                    Tegel = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/tegels/11.png")),
                    Elementen = new ObservableCollection<Element>()
                    {
                        new Element { Omschrijving = "oprit", Actief = false},
                        new Element { Omschrijving = "achterom", Actief = false},
                        new Element { Omschrijving = "dak garage", Actief = false},
                        new Element { Omschrijving = "dak bijgebouw", Actief = false},
                        new Element { Omschrijving = "terras extra", Actief = false},
                        new Element { Omschrijving = "grindstrook", Actief = false},
                        new Element { Omschrijving = "infiltratievoorziening", Actief = false},
                        new Element { Omschrijving = "benuttingstank", Actief = false},
                        new Element { Omschrijving = "achterpad", Actief = false},
                    }
                },
                new Schematisering  {
                    Naam = "11",
                    Tegel = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/tegels/12.png")),
                    Elementen = new ObservableCollection<Element>()
                    {
                        new Element { Omschrijving = "tuin voor", Actief = false},
                        new Element { Omschrijving = "oprit", Actief = false},
                        new Element { Omschrijving = "achterom", Actief = false},
                        new Element { Omschrijving = "dak garage", Actief = false},
                        new Element { Omschrijving = "dak bijgebouw", Actief = false},
                        new Element { Omschrijving = "terras extra", Actief = false},
                        new Element { Omschrijving = "tuin extra", Actief = false},
                        new Element { Omschrijving = "grindstrook", Actief = false},
                        new Element { Omschrijving = "infiltratievoorziening", Actief = false},
                        new Element { Omschrijving = "benuttingstank", Actief = false},
                    }
                }
            };

            // Ten administrative fields, each created with only a Naam, so every value starts at
            // the Parameter defaults. The last two names, breedtegraad and lengtegraad, are the
            // coordinate pair.
            this.Administratie = new ObservableCollection<Parameter>
            {
                new Parameter { Naam = "naam" },
                new Parameter { Naam = "straat" },
                new Parameter { Naam = "postcode" },
                new Parameter { Naam = "huisnummer" },
                new Parameter { Naam = "gemeente" },
                new Parameter { Naam = "e-mail" },
                new Parameter { Naam = "adviseur" },
                new Parameter { Naam = "contactpersoon" },
                new Parameter { Naam = "breedtegraad" },
                new Parameter { Naam = "lengtegraad" },
            };
            // Three Rioolstelsels choices held as ElementType entries; the riool element group
            // below has "stelsel" as its first column heading. This list is kept apart from
            // ElementTypen, which uses the same class but starts empty.
            this.Rioolstelsels = new ObservableCollection<ElementType>
            {
                new ElementType { Omschrijving = "gemengd" },
                new ElementType { Omschrijving = "gescheiden" },
                new ElementType { Omschrijving = "verbeterd gescheiden" },
            };
            // A plain List<string> rather than an ObservableCollection, so entries added or
            // removed after construction raise no change notification. The same holds for
            // OpritOpties below.
            this.DakRichtingen = new System.Collections.Generic.List<string>
            {
                "langs", "dwars"
            };
            // These two strings are exactly the values given to OptieWaarde on the oprit entries
            // in Schematiseringen. Changing the spelling on one side without the other leaves
            // layouts holding an option that is not in this list.
            this.OpritOpties = new System.Collections.Generic.List<string>
            {
                "lang", "kort"
            };
            // Eight layer components. The #n comments count from 1 while the collection index
            // counts from 0, so "#5 infiltratie" is Onderdelen[4] and "#8 riool" is Onderdelen[7];
            // element definitions use the index. Entries #6 and #7 share the Omschrijving
            // "element" and differ only in position and parameters, so a lookup by description
            // could not tell them apart.
            this.Onderdelen = new ObservableCollection<Onderdeel>
            {
                //#1 toplaag                 
                new Onderdeel
                {
                    // Only this entry and the infiltratie voorziening entry set KoppelingMogelijk;
                    // the other six keep its default. Onderdelen[0] is the ToplaagOnderdeel of ten
                    // surface elements: groenstrook, straat, both tuin entries at the front and
                    // back, tuin extra, oprit, achterom, both terras entries and achterpad. Each
                    // of these pairs it with Onderdelen[1].
                    Omschrijving = "toplaag",
                    KoppelingMogelijk = true,
                    Parameters = new ObservableCollection<OnderdeelParameter>
                    {
                        new OnderdeelParameter
                        {
                            // Every component starts its parameter list with a parameter whose
                            // Code is "type". The letter in its BeginWaarde is the only thing that
                            // differs between them, and toplaag, substraatlaag and riool all start
                            // at "K".
                            Omschrijving = "type voorziening",
                            Code = "type",
                            BeginWaarde = "K"
                        }
                    }
                },                  
                //#2 cunet   
                new Onderdeel
                {
                    Omschrijving = "cunet",
                    Parameters = new ObservableCollection<OnderdeelParameter>
                    {
                        new OnderdeelParameter
                        {
                            // Cunet has only the type parameter. As Onderdelen[1] it is the
                            // FunderingOnderdeel of the ten surface elements that use
                            // Onderdelen[0], and also of infiltratievoorziening.
                            Omschrijving = "type voorziening",
                            Code = "type",
                            BeginWaarde = "G"
                        }
                    }
                },                  
                //#3 substraatlaag
                new Onderdeel
                {
                    Omschrijving = "substraatlaag",
                    Parameters = new ObservableCollection<OnderdeelParameter>
                    {
                        new OnderdeelParameter
                        {
                            // The overloop parameter uses Code "deb_ovl", start value "-1" and
                            // Opslaan = false. Every deb_ovl, bod_niv, bst_led and bst_ovl
                            // parameter in this collection sets Opslaan = false. Every type,
                            // vdp_fct and ref_opp parameter leaves it at its default.
                            // Onderdelen[2] is the ToplaagOnderdeel of the four roof elements.
                            Omschrijving = "type voorziening",
                            Code = "type",
                            BeginWaarde = "K"
                        },
                        new OnderdeelParameter
                        {
                            Omschrijving = "overloop capaciteit",
                            Code = "deb_ovl",
                            BeginWaarde = "-1",
                            Opslaan = false
                        }
                    }
                },
                //#4 drainagelaag
                new Onderdeel
                {
                    Omschrijving = "drainagelaag",
                    Parameters = new ObservableCollection<OnderdeelParameter>
                    {
                        new OnderdeelParameter
                        {
                            // Onderdelen[3] is the FunderingOnderdeel of the four roof elements.
                            // It has the same two-parameter shape as the substraatlaag and a
                            // different type letter.
                            Omschrijving = "type voorziening",
                            Code = "type",
                            BeginWaarde = "F"
                        },
                        new OnderdeelParameter
                        {
                            Omschrijving = "overloopcapaciteit",
                            Code = "deb_ovl",
                            BeginWaarde = "-1",
                            Opslaan = false
                        }
                    }
                },                  
                //#5 infiltratie
                new Onderdeel
                {
                    Omschrijving = "infiltratie voorziening",
                    KoppelingMogelijk = true,
                    Parameters = new ObservableCollection<OnderdeelParameter>
                    {
                        new OnderdeelParameter
                        {
                            // Onderdelen[4] has three parameters and KoppelingMogelijk set. The
                            // grindstrook element points here as its ToplaagOnderdeel and has no
                            // FunderingOnderdeel, while the infiltratievoorziening element points
                            // at Onderdelen[5]. The vdp_fct parameter starts at "1" and, like
                            // type, is not marked Opslaan = false.
                            Omschrijving = "type voorziening",
                            Code = "type",
                            BeginWaarde = "W"
                        },
                        new OnderdeelParameter
                        {
                            Omschrijving = "bestemming lediging",
                            Code = "bst_led",
                            BeginWaarde = "R",
                            Opslaan = false
                        },
                        new OnderdeelParameter
                        {
                            Omschrijving = "verdampingsfactor",
                            Code = "vdp_fct",
                            BeginWaarde = "1"
                        }
                    }
                },
                //#6 element
                new Onderdeel
                {
                    Omschrijving = "element",
                    Parameters = new ObservableCollection<OnderdeelParameter>
                    {
                        new OnderdeelParameter
                        {
                            // Onderdelen[5] is the ToplaagOnderdeel of the infiltratievoorziening
                            // element. It is the only component with a bod_niv parameter. Both
                            // bod_niv and its deb_ovl start at "-1" and are marked Opslaan =
                            // false.
                            Omschrijving = "type voorziening",
                            Code = "type",
                            BeginWaarde = "N"
                        },
                        new OnderdeelParameter
                        {
                            Omschrijving = "overloopcapaciteit",
                            Code = "deb_ovl",
                            BeginWaarde = "-1",
                            Opslaan = false
                        },
                        new OnderdeelParameter
                        {
                            Omschrijving = "bodemniveau",
                            Code = "bod_niv",
                            BeginWaarde = "-1",
                            Opslaan = false
                        }
                    }
                }, 
                //#7 benuttingstank
                new Onderdeel
                {
                    Omschrijving = "element",
                    Parameters = new ObservableCollection<OnderdeelParameter>
                    {
                        new OnderdeelParameter
                        {
                            // Onderdelen[6] (comment #7) shares the Omschrijving "element" with
                            // Onderdelen[5]. The benuttingstank element uses it as its only
                            // component, with no fundering. It has four parameters, more than any
                            // other component, and is the only one with ref_opp, which starts at
                            // "1".
                            Omschrijving = "type voorziening",
                            Code = "type",
                            BeginWaarde = "B"
                        },
                        new OnderdeelParameter
                        {
                            Omschrijving = "bestemming lediging",
                            Code = "bst_led",
                            BeginWaarde = "R",
                            Opslaan = false
                        },
                        new OnderdeelParameter
                        {
                            Omschrijving = "overloopcapaciteit",
                            Code = "deb_ovl",
                            BeginWaarde = "-1",
                            Opslaan = false
                        },
                        new OnderdeelParameter
                        {
                            Omschrijving = "referentie oppervlak",
                            Code = "ref_opp",
                            BeginWaarde = "1"
                        }
                    }
                },
                //#8 riool
                new Onderdeel
                {
                    Omschrijving = "riool",
                    Parameters = new ObservableCollection<OnderdeelParameter>
                    {
                        new OnderdeelParameter
                        {
                            // Onderdelen[7] is the only component of the riool element, and the
                            // only one with a bst_ovl parameter. Like the infiltratie voorziening
                            // and benuttingstank components, it has a bst_led parameter that
                            // starts at "R".
                            Omschrijving = "type voorziening",
                            Code = "type",
                            BeginWaarde = "K"
                        },
                        new OnderdeelParameter
                        {
                            Omschrijving = "bestemming lediging",
                            Code = "bst_led",
                            BeginWaarde = "R",
                            Opslaan = false
                        },
                        new OnderdeelParameter
                        {
                            Omschrijving = "bestemming overloop",
                            Code = "bst_ovl",
                            BeginWaarde = "O",
                            Opslaan = false
                        }
                    }
                }
            };

            // Starts empty; nothing in the constructor adds to it.
            this.ElementTypen = new ObservableCollection<ElementType>();

            // Five categories with display flags; any flag not set here keeps the IndelingGroep
            // default. ElementGroepen below point at these by index. Daken uses [0] and verhard
            // uses [1]. Onderverhard and grind both use [2]. Infiltreren, benutten and riool all
            // use [3]. Both OnderwaterElementGroepen use [4], the one entry with Zichtbaar =
            // false.
            this.IndelingGroepen = new ObservableCollection<IndelingGroep>
            {
                new IndelingGroep { Omschrijving = "dak oppervlak", Peil = false},
                new IndelingGroep { Omschrijving = "verhard oppervlak", Optie = true},
                new IndelingGroep { Omschrijving = "onverhard oppervlak"},
                new IndelingGroep { Omschrijving = "voorziening", Oppervlak = false, Peil = false},
                new IndelingGroep { Omschrijving = "algemeen", Zichtbaar = false, Oppervlak = false, Peil = false},
            };
            // Seven element groups. Kolommen always holds three strings, padded with string.Empty
            // when a group has fewer headings, so benutten has two real headings and riool has
            // one. Every group except daken and verhard sets Afvoer = false, and only riool also
            // sets Overloop = false. Elementen picks groups by index, so daken, verhard,
            // onverhard, grind, infiltreren, benutten and riool have to stay at positions 0 to 6.
            this.ElementGroepen = new ObservableCollection<ElementGroep>
            {
                new ElementGroep { Omschrijving = "daken", Kolommen = new[] { "substraat", "drainage", "afvoer/vertraging" }, Indeling = IndelingGroepen[0] },
                new ElementGroep { Omschrijving = "verhard", Kolommen = new[] { "toplaag", "cunet", "porositeit" }, OverloopLabel = "uitwisseling met", Indeling = IndelingGroepen[1] },
                new ElementGroep { Omschrijving = "onverhard", Kolommen = new[] { "toplaag", "cunet", "laagteberging" }, OverloopLabel = "uitwisseling met", Afvoer = false, Indeling = IndelingGroepen[2] },
                new ElementGroep { Omschrijving = "grind", Kolommen = new[] { "breedte", "dikte", "porositeit" }, OverloopLabel = "uitwisseling met", Afvoer = false, Indeling = IndelingGroepen[2] },
                new ElementGroep { Omschrijving = "infiltreren", Kolommen = new[] { "inhoud", "porositeit", "cunet" }, Afvoer = false, Indeling = IndelingGroepen[3] },
                new ElementGroep { Omschrijving = "benutten", Kolommen = new[] { "inhoud", "watervraag", string.Empty }, Afvoer = false, Indeling = IndelingGroepen[3] },
                new ElementGroep { Omschrijving = "riool", Kolommen = new[] { "stelsel", string.Empty, string.Empty }, Afvoer = false, Overloop = false, Indeling = IndelingGroepen[3] },
            };
            // Two groups for the below-ground elements. They use the same three-string Kolommen
            // padding, set both Afvoer and Overloop false, and both point at the hidden
            // IndelingGroepen[4].
            this.OnderwaterElementGroepen = new ObservableCollection<ElementGroep>
            {
                new ElementGroep { Omschrijving = "ondergrond", Kolommen = new[] { "grondsoort", string.Empty, string.Empty }, Afvoer = false, Overloop = false, Indeling = IndelingGroepen[4] },                 
                new ElementGroep { Omschrijving = "tuinoverloop", Kolommen = new[] { "terugslagklep", string.Empty, string.Empty }, Afvoer = false, Overloop = false, Indeling = IndelingGroepen[4] },                 
            };
            // Nineteen elements whose #n comments equal their index, which the link after the list
            // relies on. The integers in AfvoerBestemmingen and OverloopBestemmingen stay within 0
            // to 18 and never include the entry's own #n. Every grid array holds five equal
            // values. Read as a start plus a count, Rij and Rijen chain without gaps. Groenstrook
            // gives 0+2 = 2 for straat, and 2+3 gives 5 for tuin voor. The sums then go on to 10,
            // 16, 22, 27, 33, 36 and 38 for dak voor, dak achter, terras, tuin achter, tuin extra,
            // grindstrook and achterpad.
            this.Elementen = new ObservableCollection<Element>
            {
                //#0
                new Element
                {
                    // A placeholder at index 0 with Zichtbaar and Actief false and nothing else
                    // set: it has no Code, Groep, grid arrays, components or Parameters.
                    Omschrijving = "geen", Zichtbaar = false, Actief = false
                },
                //#1
                new Element
                {
                    Omschrijving = "groenstrook",
                    Code = "groen/strook",
                    Groep = this.ElementGroepen[2],                    
                    Openbaar = true,
                    Voor = true,
                    OverloopBestemmingen = new []{0,2,3,4,5},
                    Rij = new []{0,0,0,0,0},
                    Rijen = new []{2,2,2,2,2},
                    Kolom = new []{0,0,0,0,0},
                    Kolommen = new []{29,29,29,29,29},
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF5C8E3A"),
                    DoorsnedeIndex = 0,
                    ToplaagOnderdeel = Onderdelen[0],
                    FunderingOnderdeel = Onderdelen[1],
                    PrimaireCategorie = "tuin",
                    SecundaireCategorie = "cunet_porositeit",
                    TertiaireCategorie = "laagteberging",
                    IndexPrimair = 0,
                    IndexSecundair = 1,
                    RainToolsGroep = "C",
                    RainToolsSoort = "b",
                    RainToolsOmschrijving = string.Empty,
                    Parameters = new ObservableCollection<Parameter>
                    {
                        new Parameter
                        {
                            // Groenstrook at index 1 is one of three entries with Openbaar = true,
                            // with straat and riool. Its block starts at Rij 0 and Kolom 0 and
                            // spans 2 rows and 29 columns. The value 29 is also the column count
                            // of straat, achterpad and riool, and tuin voor ends at the same
                            // width, since 8 plus 21 is 29. Every element from here to riool
                            // starts its Parameters with afv_opp and then mvd_niv.
                            Naam = "afv_opp"
                        },
                        new Parameter
                        {
                            Naam = "mvd_niv"
                        }
                    }
                },
                //#2
                new Element
                {
                    Omschrijving = "straat",
                    Code = "straat",
                    Groep = this.ElementGroepen[1],
                    Schakelbaar = false,                    
                    Openbaar = true,
                    Voor = true,
                    Doorlaat = true,
                    OverloopBestemmingen = new []{ 0, 1, 3, 4, 5, 17},
                    Rij = new []{ 2, 2, 2, 2, 2},
                    Rijen = new []{ 3, 3, 3, 3, 3},
                    Kolom = new []{ 0, 0, 0, 0, 0},
                    Kolommen = new []{ 29,29,29,29,29},
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFBFBFBF"),
                    DoorsnedeIndex = 1,
                    ToplaagOnderdeel = Onderdelen[0],
                    FunderingOnderdeel = Onderdelen[1],
                    PrimaireCategorie = "verharding",
                    SecundaireCategorie = "cunet",
                    TertiaireCategorie = "porositeit",
                    IndexPrimair = 0,
                    IndexSecundair = 1,
                    IndexTertiair = 1,
                    RainToolsGroep = "B",
                    RainToolsSoort = "a",
                    RainToolsOmschrijving = string.Empty,
                    Parameters = new ObservableCollection<Parameter>
                    {
                        new Parameter
                        {
                            // Straat at index 2 is the only element with a third parameter, a
                            // hidden "led" entry that sets Int instead of the other value slots.
                            // Unlike the other verhard entries, it has no AfvoerBestemmingen. It
                            // is Schakelbaar = false with Doorlaat = true. Terras is the other
                            // Doorlaat element, and the assignment after the list points terras at
                            // this entry.
                            Naam = "afv_opp"
                        },
                        new Parameter
                        {
                            Naam = "mvd_niv"
                        },
                        new Parameter
                        {
                            Naam = "led",
                            Zichtbaar = false,
                            Int = 18
                        }
                    }
                },
                //#3
                new Element
                {
                    Omschrijving = "tuin voor",
                    Code = "tuin/voor",
                    Groep = this.ElementGroepen[2],                    
                    Voor = true,
                    OverloopBestemmingen = new []{0,1,2,4,5},
                    Rij = new []{5,5,5,5,5},
                    Rijen = new []{5,5,5,5,5},
                    Kolom = new []{8,8,8,8,8},
                    Kolommen = new []{ 21, 21, 21, 21, 21},
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF5C8E3A"),
                    DoorsnedeIndex = 3,
                    ToplaagOnderdeel = Onderdelen[0],
                    FunderingOnderdeel = Onderdelen[1],
                    PrimaireCategorie = "tuin",
                    SecundaireCategorie = "cunet_porositeit",
                    TertiaireCategorie = "laagteberging",
                    IndexPrimair = 0,
                    IndexSecundair = 1,
                    RainToolsGroep = "C",
                    RainToolsSoort = "a",
                    RainToolsOmschrijving = string.Empty,
                    Parameters = new ObservableCollection<Parameter>
                    {
                        new Parameter
                        {
                            // Tuin voor at index 3 covers columns 8 to 28 (Kolom 8 with 21
                            // columns) and rows 5 to 9 (Rij 5 with 5 rows). It ends where dak voor
                            // starts, at Rij 10. Columns 0 to 7 of the same rows are taken by
                            // oprit (0 to 5) and achterom (6 and 7).
                            Naam = "afv_opp"
                        },
                        new Parameter
                        {
                            Naam = "mvd_niv"
                        }
                    }
                },
                //#4
                new Element
                {
                    Omschrijving = "oprit",
                    Code = "oprit",
                    Groep = this.ElementGroepen[1],
                    Optie = true,
                    Voor = true,
                    AfvoerBestemmingen = new []{0,15,16},
                    OverloopBestemmingen = new []{0,1,2,3,5,10},
                    Rij = new []{5,5,5,5,5},
                    Rijen = new []{11,11,11,11,11},
                    DoorsnedeRijen = 5,
                    Kolom = new []{0,0,0,0,0},
                    Kolommen = new []{6,6,6,6,6},
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFF2A36E"),
                    DoorsnedeIndex = 4,
                    ToplaagOnderdeel = Onderdelen[0],
                    FunderingOnderdeel = Onderdelen[1],
                    PrimaireCategorie = "verharding",
                    SecundaireCategorie = "cunet",
                    TertiaireCategorie = "porositeit",
                    IndexPrimair = 0,
                    IndexSecundair = 1,
                    IndexTertiair = 1,
                    RainToolsGroep = "B",
                    RainToolsSoort = "b",
                    RainToolsOmschrijving = string.Empty,
                    Parameters = new ObservableCollection<Parameter>
                    {
                        new Parameter
                        {
                            // Oprit at index 4 is the only element with Optie = true, and its
                            // group points at verhard oppervlak, the only IndelingGroep with Optie
                            // = true. It spans rows 5 to 15 in columns 0 to 5, so dak garage, in
                            // the same columns, starts right after at Rij 16. DoorsnedeRijen is 5
                            // here, against 11 grid rows. Like every verhard entry except straat,
                            // its AfvoerBestemmingen are {0, 15, 16}.
                            Naam = "afv_opp"
                        },
                        new Parameter
                        {
                            Naam = "mvd_niv"
                        }
                    }
                },
                //#5
                new Element
                {
                    Omschrijving = "achterom",
                    Code = "achter/om",
                    Groep = this.ElementGroepen[1],
                    Voor = true,
                    AfvoerBestemmingen = new []{0,15,16},
                    OverloopBestemmingen = new []{0,1,2,3,4,10},
                    Rij = new []{5,5,5,5,5},
                    Rijen = new []{22,22,22,22,22},
                    DoorsnedeRijen = 2,
                    Kolom = new []{6,6,6,6,6},
                    Kolommen = new []{2,2,2,2,2},
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFF2A36E"),
                    DoorsnedeIndex = 5,
                    ToplaagOnderdeel = Onderdelen[0],
                    FunderingOnderdeel = Onderdelen[1],
                    PrimaireCategorie = "tuin",
                    SecundaireCategorie = "cunet",
                    TertiaireCategorie = "porositeit",
                    IndexPrimair = 0,
                    IndexSecundair = 1,
                    IndexTertiair = 1,
                    RainToolsGroep = "B",
                    RainToolsSoort = "b",
                    RainToolsOmschrijving = string.Empty,
                    Parameters = new ObservableCollection<Parameter>
                    {
                        new Parameter
                        {
                            // Achterom at index 5 is two columns wide, at Kolom 6 and 7. It sits
                            // between oprit and the column-8 start of tuin voor, and runs 22 rows
                            // from Rij 5 to 26. Its OverloopBestemmingen equal those of oprit with
                            // 5 replaced by 4, so neither list contains its own index.
                            Naam = "afv_opp"
                        },
                        new Parameter
                        {
                            Naam = "mvd_niv"
                        }
                    }
                },
                //#6dak voor
                new Element
                {
                    Omschrijving = "dak voor",
                    Code = "dak/voor",
                    Groep = this.ElementGroepen[0],
                    Schakelbaar = false,
                    Voor = true,
                    AfvoerBestemmingen = new []{0,1,2,3,4,5,8,9,10,11,12,13,14,15,16,17,18},
                    OverloopBestemmingen = new []{1,2,3,4,5,8,9,10,11,12,13,14,17},
                    Rij = new []{10,10,10,10,10},
                    Rijen = new []{6,6,6,6,6},
                    Kolom = new []{8,8,8,8,8},
                    Kolommen = new []{21,21,21,21,21},
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFDA0000"),
                    DoorsnedeIndex = 7,
                    ToplaagOnderdeel = Onderdelen[2],
                    FunderingOnderdeel = Onderdelen[3],
                    PrimaireCategorie = "dak_substraat",
                    SecundaireCategorie = "dak_drainage",
                    TertiaireCategorie = "dak_afvoer",
                    IndexPrimair = 0,
                    IndexSecundair = 1,
                    IndexTertiair = 1,
                    RainToolsGroep = "A",
                    RainToolsSoort = "d",
                    RainToolsOmschrijving = string.Empty,
                    Parameters = new ObservableCollection<Parameter>
                    {
                        new Parameter
                        {
                            // Dak voor is at index 6. All four roof entries use Onderdelen[2] and
                            // [3] and hide and deactivate mvd_niv. Each leaves 0 out of
                            // OverloopBestemmingen while keeping it in AfvoerBestemmingen. Dak
                            // voor and dak achter share identical lists, which include dak
                            // bijgebouw and dak garage (8 and 9) but not each other. Dak bijgebouw
                            // and dak garage list none of the four roofs.
                            Naam = "afv_opp"
                        },
                        new Parameter
                        {
                            Naam = "mvd_niv",
                            Zichtbaar = false,
                            Actief = false
                        }
                    }
                },
                //#7 dak achter
                new Element
                {
                    Omschrijving = "dak achter",
                    Code = "dak/achter",
                    Groep = this.ElementGroepen[0],
                    Schakelbaar = false,
                    AfvoerBestemmingen = new []{0,1,2,3,4,5,8,9,10,11,12,13,14,15,16,17,18},
                    OverloopBestemmingen = new []{1,2,3,4,5,8,9,10,11,12,13,14,17},
                    Rij = new []{16,16,16,16,16},
                    Rijen = new []{6,6,6,6,6},
                    Kolom = new []{8,8,8,8,8},
                    Kolommen = new []{21,21,21,21,21},
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFC00000"),
                    DoorsnedeIndex = 8,
                    ToplaagOnderdeel = Onderdelen[2],
                    FunderingOnderdeel = Onderdelen[3],
                    PrimaireCategorie = "dak_substraat",
                    SecundaireCategorie = "dak_drainage",
                    TertiaireCategorie = "dak_afvoer",
                    IndexPrimair = 0,
                    IndexSecundair = 1,
                    IndexTertiair = 1,
                    RainToolsGroep = "A",
                    RainToolsSoort = "d",
                    RainToolsOmschrijving = string.Empty,
                    Parameters = new ObservableCollection<Parameter>
                    {
                        new Parameter
                        {
                            // Dak achter at index 7 sits directly below dak voor. Rij 10 plus 6
                            // rows gives 16, and 16 plus 6 gives 22, where terras and dak
                            // bijgebouw begin. Like dak voor it is Schakelbaar = false. Unlike dak
                            // voor and dak garage, it does not set Voor.
                            Naam = "afv_opp"
                        },
                        new Parameter
                        {
                            Naam = "mvd_niv",
                            Zichtbaar = false,
                            Actief = false
                        }
                    }
                },
                //#8
                new Element
                {
                    Omschrijving = "dak bijgebouw",
                    Code = "dak/bijgebouw",
                    Groep = this.ElementGroepen[0],
                    AfvoerBestemmingen = new []{0,1,2,3,4,5,10,11,12,13,14,15,16,17,18},
                    OverloopBestemmingen = new []{1,2,3,4,5,10,11,12,13,14,17},
                    Rij = new []{22,22,22,22,22},
                    Rijen = new []{5,5,5,5,5},
                    Kolom = new []{22,22,22,22,22},
                    Kolommen = new []{7,7,7,7,7},
                    DoorsnedeRijen = 4,
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFA6A6A6"),
                    KleurSecundair = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF7F7F7F"),
                    DoorsnedeIndex = 9,
                    ToplaagOnderdeel = Onderdelen[2],
                    FunderingOnderdeel = Onderdelen[3],
                    PrimaireCategorie = "dak_substraat",
                    SecundaireCategorie = "dak_drainage",
                    TertiaireCategorie = "dak_afvoer",
                    IndexPrimair = 0,
                    IndexSecundair = 1,
                    IndexTertiair = 1,
                    RainToolsGroep = "A",
                    RainToolsSoort = "d",
                    RainToolsOmschrijving = string.Empty,
                    Parameters = new ObservableCollection<Parameter>
                    {
                        new Parameter
                        {
                            // Dak bijgebouw at index 8 starts at Kolom 22, exactly where terras
                            // ends (8 plus 14), and 22 plus 7 reaches the full width of 29. Both
                            // start at Rij 22 and span 5 rows. It and dak garage are the only
                            // entries with a KleurSecundair. Both use Kleur #FFA6A6A6, with
                            // #FF7F7F7F as the second shade.
                            Naam = "afv_opp"
                        },
                        new Parameter
                        {
                            Naam = "mvd_niv",
                            Zichtbaar = false,
                            Actief = false
                        }
                    }
                },
                //#9
                new Element
                {
                    Omschrijving = "dak garage",
                    Code = "dak/garage",
                    Groep = this.ElementGroepen[0],
                    Voor = true,
                    AfvoerBestemmingen = new []{0,1,2,3,4,5,10,11,12,13,14,15,16,17,18},
                    OverloopBestemmingen = new []{1,2,3,4,5,10,11,12,13,14,17},
                    Rij = new []{16,16,16,16,16},
                    Rijen = new []{11,11,11,11,11},
                    Kolom = new []{0,0,0,0,0},
                    Kolommen = new []{6,6,6,6,6},
                    DoorsnedeRijen = 3,
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFA6A6A6"),
                    KleurSecundair = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF7F7F7F"),
                    DoorsnedeIndex = 6,
                    ToplaagOnderdeel = Onderdelen[2],
                    FunderingOnderdeel = Onderdelen[3],
                    PrimaireCategorie = "dak_substraat",
                    SecundaireCategorie = "dak_drainage",
                    TertiaireCategorie = "dak_afvoer",
                    IndexPrimair = 0,
                    IndexSecundair = 1,
                    IndexTertiair = 1,
                    RainToolsGroep = "A",
                    RainToolsSoort = "d",
                    RainToolsOmschrijving = string.Empty,
                    Parameters = new ObservableCollection<Parameter>
                    {
                        new Parameter
                        {
                            // Dak garage at index 9 covers columns 0 to 5 from Rij 16 to 26, below
                            // oprit, and is the only roof besides dak voor with Voor = true. Its
                            // DoorsnedeIndex is 6, while dak voor, dak achter and dak bijgebouw
                            // use 7, 8 and 9. So for the roofs, DoorsnedeIndex order differs from
                            // collection order.
                            Naam = "afv_opp"
                        },
                        new Parameter
                        {
                            Naam = "mvd_niv",
                            Zichtbaar = false,
                            Actief = false
                        }
                    }
                },
                //#10
                new Element
                {
                    Omschrijving = "terras",
                    Code = "terras",
                    Groep = this.ElementGroepen[1],
                    Schakelbaar = false,
                    Doorlaat = true,
                    AfvoerBestemmingen = new []{0,15,16},
                    OverloopBestemmingen = new []{0,4,5,11,12,13,14,17},
                    Rij = new []{22,22,22,22,22},
                    Rijen = new []{5,5,5,5,5},
                    Kolom = new []{8,8,8,8,8},
                    Kolommen = new []{14,14,14,14,14},
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFF2A36E"),
                    DoorsnedeIndex = 10,
                    ToplaagOnderdeel = Onderdelen[0],
                    FunderingOnderdeel = Onderdelen[1],
                    PrimaireCategorie = "verharding",
                    SecundaireCategorie = "cunet",
                    TertiaireCategorie = "porositeit",
                    IndexPrimair = 0,
                    IndexSecundair = 1,
                    IndexTertiair = 1,
                    RainToolsGroep = "B",
                    RainToolsSoort = "b",
                    RainToolsOmschrijving = string.Empty,
                    Parameters = new ObservableCollection<Parameter>
                    {
                        new Parameter
                        {
                            // Terras at index 10 gets its DoorlaatBestemming, straat, only after
                            // the list is built. It spans columns 8 to 21 and rows 22 to 26. Its
                            // DoorsnedeIndex of 10 is also used by infiltratievoorziening.
                            Naam = "afv_opp"
                        },
                        new Parameter
                        {
                            Naam = "mvd_niv"
                        }
                    }
                },
                //#11
                new Element
                {
                    Omschrijving = "terras extra",
                    Code = "terras/extra",
                    Groep = this.ElementGroepen[1],
                    AfvoerBestemmingen = new []{0,15,16},
                    OverloopBestemmingen = new []{0,10,12,13,14,17},
                    Rij = new []{27,27,27,27,27},
                    Rijen = new []{11,11,11,11,11},
                    Kolom = new []{0,0,0,0,0},
                    Kolommen = new []{8,8,8,8,8},
                    DoorsnedeRijen = 2,
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFF2A36E"),
                    DoorsnedeIndex = 13,
                    ToplaagOnderdeel = Onderdelen[0],
                    FunderingOnderdeel = Onderdelen[1],
                    PrimaireCategorie = "verharding",
                    SecundaireCategorie = "cunet",
                    TertiaireCategorie = "porositeit",
                    IndexPrimair = 0,
                    IndexSecundair = 1,
                    IndexTertiair = 1,
                    RainToolsGroep = "B",
                    RainToolsSoort = "b",
                    RainToolsOmschrijving = string.Empty,
                    Parameters = new ObservableCollection<Parameter>
                    {
                        new Parameter
                        {
                            // Terras extra at index 11 is eight columns wide from Kolom 0 and runs
                            // 11 rows, from Rij 27 to 37. It sits beside tuin achter, tuin extra
                            // and grindstrook, which all start at Kolom 8, and ends just before
                            // achterpad at Rij 38. It sets DoorsnedeRijen 2 and DoorsnedeIndex 13.
                            Naam = "afv_opp"
                        },
                        new Parameter
                        {
                            Naam = "mvd_niv"
                        }
                    }
                },
                //#12
                new Element
                {
                    Omschrijving = "tuin achter",
                    Code = "tuin/achter",
                    Groep = this.ElementGroepen[2],
                    Schakelbaar = false,
                    OverloopBestemmingen = new []{0,10,11,13,14,17},
                    Rij = new []{27,27,27,27,27},
                    Rijen = new []{6,6,6,6,6},
                    Kolom = new []{8,8,8,8,8},
                    Kolommen = new []{21,21,21,21,21},
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF5C8E3A"),
                    DoorsnedeIndex = 11,
                    ToplaagOnderdeel = Onderdelen[0],
                    FunderingOnderdeel = Onderdelen[1],
                    PrimaireCategorie = "tuin",
                    SecundaireCategorie = "cunet_porositeit",
                    TertiaireCategorie = "laagteberging",
                    IndexPrimair = 0,
                    IndexSecundair = 1,
                    RainToolsGroep = "C",
                    RainToolsSoort = "a",
                    RainToolsOmschrijving = string.Empty,
                    Parameters = new ObservableCollection<Parameter>
                    {
                        new Parameter
                        {
                            // Tuin achter at index 12 is Schakelbaar = false and shares Kleur and
                            // Onderdelen with tuin voor. Rij 27 plus 6 rows puts the next block,
                            // tuin extra, at 33. Its OverloopBestemmingen are the set
                            // {0,10,11,12,13,14,17} without its own index. The same holds for
                            // terras extra, tuin extra and grindstrook, so 12 is the value missing
                            // here.
                            Naam = "afv_opp"
                        },
                        new Parameter
                        {
                            Naam = "mvd_niv"
                        }
                    }
                },
                //#13
                new Element
                {
                    Omschrijving = "tuin extra",
                    Code = "tuin/extra",
                    Groep = this.ElementGroepen[2],
                    OverloopBestemmingen = new []{0,10,11,12,14,17},
                    Rij = new []{33,33,33,33,33},
                    Rijen = new []{3,3,3,3,3},
                    Kolom = new []{8,8,8,8,8},
                    Kolommen = new []{21,21,21,21,21},
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF2D461C"),
                    DoorsnedeIndex = 12,
                    ToplaagOnderdeel = Onderdelen[0],
                    FunderingOnderdeel = Onderdelen[1],
                    PrimaireCategorie = "tuin",
                    SecundaireCategorie = "cunet_porositeit",
                    TertiaireCategorie = "laagteberging",
                    IndexPrimair = 0,
                    IndexSecundair = 1,
                    RainToolsGroep = "C",
                    RainToolsSoort = "b",
                    RainToolsOmschrijving = string.Empty,
                    Parameters = new ObservableCollection<Parameter>
                    {
                        new Parameter
                        {
                            // Tuin extra at index 13 is three rows tall. It uses a darker Kleur
                            // than the other tuin entries: #FF2D461C against #FF5C8E3A.
                            Naam = "afv_opp"
                        },
                        new Parameter
                        {
                            Naam = "mvd_niv"
                        }
                    }
                },
                //#14
                new Element
                {
                    Omschrijving = "grindstrook",
                    Code = "grind/strook",
                    Groep = this.ElementGroepen[3],
                    OverloopBestemmingen = new []{0,10,11,12,13,17},
                    Rij = new []{36,36,36,36,36},
                    Rijen = new []{2,2,2,2,2},
                    Kolom = new []{8,8,8,8,8},
                    Kolommen = new []{21,21,21,21,21},
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFF8CBAD"),
                    DoorsnedeIndex = 14,
                    ToplaagOnderdeel = Onderdelen[4],
                    PrimaireCategorie = "breedte",
                    SecundaireCategorie = "dikte",
                    TertiaireCategorie = "porositeit",
                    IndexPrimair = 0,
                    IndexSecundair = 0,
                    IndexTertiair = 0,
                    RainToolsGroep = "E",
                    RainToolsSoort = "b",
                    RainToolsOmschrijving = string.Empty,
                    Parameters = new ObservableCollection<Parameter>
                    {
                        new Parameter
                        {
                            // Grindstrook at index 14 is the only member of the grind group and
                            // the only element that sets all three Index values to 0. It has a
                            // ToplaagOnderdeel, Onderdelen[4], but no FunderingOnderdeel. Rows 36
                            // and 37 put it between tuin extra and achterpad.
                            Naam = "afv_opp"
                        },
                        new Parameter
                        {
                            Naam = "mvd_niv"
                        }
                    }
                },
                //#15
                new Element
                {
                    Omschrijving = "infiltratievoorziening",
                    Code = "infiltratie/voorziening",
                    Groep = this.ElementGroepen[4],
                    OverloopBestemmingen = new []{1,2,3,4,5,10,11,12,13,14,17},
                    Rij = new []{22,22,22,22,22},
                    Rijen = new []{5,5,5,5,5},
                    Kolom = new []{11,11,11,11,11},
                    Kolommen = new []{8,8,8,8,8},
                    Niveau = 1,
                    Tekenen = false,
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFA6A6A6"),
                    DoorsnedeIndex = 10,
                    ToplaagOnderdeel = Onderdelen[5],
                    FunderingOnderdeel = Onderdelen[1],
                    PrimaireCategorie = "infiltratie_voorziening",
                    SecundaireCategorie = "porositeit",
                    TertiaireCategorie = "cunet_porositeit",
                    IndexPrimair = 0,
                    IndexSecundair = 0,
                    IndexTertiair = 1,
                    RainToolsGroep = "Z",
                    RainToolsSoort = "a",
                    RainToolsOmschrijving = string.Empty,
                    Parameters = new ObservableCollection<Parameter>
                    {
                        new Parameter
                        {
                            // Infiltratievoorziening at index 15, benuttingstank and riool are the
                            // three elements whose groups use the voorziening IndelingGroep. All
                            // three set Niveau = 1 and Tekenen = false, and hide and deactivate
                            // both afv_opp and mvd_niv. Its block, columns 11 to 18 and rows 22 to
                            // 26, lies inside the terras block.
                            Naam = "afv_opp",
                            Zichtbaar = false,
                            Actief = false
                        },
                        new Parameter
                        {
                            Naam = "mvd_niv",
                            Zichtbaar = false,
                            Actief = false
                        }
                    }
                },
                //#16
                new Element
                {
                    Omschrijving = "benuttingstank",
                    Code = "benuttings/tank",
                    Groep = this.ElementGroepen[5],
                    OverloopBestemmingen = new []{1,2,3,4,5,10,11,12,13,14,15,17,18},
                    Rij = new []{14,14,14,14,14},
                    Rijen = new []{4,4,4,4,4},
                    Kolom = new []{14,14,14,14,14},
                    Kolommen = new []{9,9,9,9,9},
                    Niveau = 1,
                    Tekenen = false,
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF70CAE3"),
                    DoorsnedeIndex = 7,
                    ToplaagOnderdeel = Onderdelen[6],
                    PrimaireCategorie = "volume_voorziening",
                    SecundaireCategorie = "watervraag",
                    IndexPrimair = 0,
                    IndexSecundair = 0,
                    RainToolsGroep = "T",
                    RainToolsSoort = "a",
                    RainToolsOmschrijving = string.Empty,
                    Parameters = new ObservableCollection<Parameter>
                    {
                        new Parameter
                        {
                            // Benuttingstank at index 16 has the only OverloopBestemmingen list in
                            // the collection that includes 15 or 18. Its block, rows 14 to 17 and
                            // columns 14 to 22, overlaps the dak voor and dak achter blocks. It
                            // shares DoorsnedeIndex 7 with dak voor and has no TertiaireCategorie.
                            Naam = "afv_opp",
                            Zichtbaar = false,
                            Actief = false
                        },
                        new Parameter
                        {
                            Naam = "mvd_niv",
                            Zichtbaar = false,
                            Actief = false
                        }
                    }
                },
                //#17
                new Element
                {
                    Omschrijving = "achterpad",
                    Code = "achter/pad",
                    Groep = this.ElementGroepen[1],
                    AfvoerBestemmingen = new []{0,15,16},
                    OverloopBestemmingen = new []{0,2,10,11,12,13,14},
                    Rij = new []{38,38,38,38,38},
                    Rijen = new []{2,2,2,2,2},
                    Kolom = new []{0,0,0,0,0},
                    Kolommen = new []{29,29,29,29,29},
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFBFBFBF"),
                    DoorsnedeIndex = 15,
                    ToplaagOnderdeel = Onderdelen[0],
                    FunderingOnderdeel = Onderdelen[1],
                    PrimaireCategorie = "verharding",
                    SecundaireCategorie = "cunet",
                    TertiaireCategorie = "porositeit",
                    IndexPrimair = 0,
                    IndexSecundair = 1,
                    IndexTertiair = 1,
                    RainToolsGroep = "B",
                    RainToolsSoort = "a",
                    RainToolsOmschrijving = string.Empty,
                    Parameters = new ObservableCollection<Parameter>
                    {
                        new Parameter
                        {
                            // Achterpad at index 17 is the last stacked strip. Rij 38 plus 2 rows
                            // ends at 40, the furthest row reach of any element, across all 29
                            // columns. Its OverloopBestemmingen pair 0 and 2 with the back entries
                            // 10 to 14.
                            Naam = "afv_opp"
                        },
                        new Parameter
                        {
                            Naam = "mvd_niv"
                        }
                    }
                },
                //#18
                new Element
                {
                    Omschrijving = "riool",
                    Code = "riool",
                    Groep = this.ElementGroepen[6],                    
                    Openbaar = true,
                    Rij = new []{2,2,2,2,2},
                    Rijen = new []{3,3,3,3,3},
                    Kolom = new []{0,0,0,0,0},
                    Kolommen = new []{29,29,29,29,29},
                    Niveau = 1,
                    Tekenen = false,
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF70CAE3"),
                    DoorsnedeIndex = 0,
                    ToplaagOnderdeel = Onderdelen[7],
                    PrimaireCategorie = "riool",
                    IndexPrimair = 0,                    
                    RainToolsGroep = "S",
                    RainToolsSoort = "c",
                    RainToolsOmschrijving = string.Empty,
                    Parameters = new ObservableCollection<Parameter>
                    {
                        new Parameter
                        {
                            // Riool at index 18 has no AfvoerBestemmingen or OverloopBestemmingen.
                            // It occupies the same grid block as straat: Rij 2 with 3 rows, across
                            // 29 columns. It shares DoorsnedeIndex 0 with groenstrook and uses
                            // Onderdelen[7] as its only component.
                            Naam = "afv_opp",
                            Zichtbaar = false,
                            Actief = false
                        },
                        new Parameter
                        {
                            Naam = "mvd_niv",
                            Zichtbaar = false,
                            Actief = false
                        }
                    }
                },
            };
            // This is set after the list because this.Elementen is not yet assigned inside the
            // collection initializer, so entries cannot refer to one another there. Index 10 is
            // terras and index 2 is straat, the two entries with Doorlaat = true. Inserting or
            // removing an entry at or before either index would link a different pair.
            this.Elementen[10].DoorlaatBestemming = this.Elementen[2];

            this.OnderwaterElementen = new ObservableCollection<Element>
            {
                new Element
                {
                    // The two below-ground entries live in their own collection, separate from
                    // Elementen, with groups taken from OnderwaterElementGroepen. Ondergrond is
                    // Schakelbaar = false, sets no Parameters and uses only PrimaireCategorie.
                    Omschrijving = "ondergrond",
                    Groep = this.OnderwaterElementGroepen[0],
                    Schakelbaar = false,
                    PrimaireCategorie = "grondsoort"
                },
                new Element
                {
                    Omschrijving = "overloopleiding",
                    Groep = this.OnderwaterElementGroepen[1],                    
                    PrimaireCategorie = "overloopleiding",
                    Parameters = new ObservableCollection<Parameter>
                    {
                        new Parameter
                        {
                            // Overloopleiding is the only element here whose parameters are not
                            // afv_opp and mvd_niv. It has doorlaat_niveau and doorlaat_diameter
                            // instead, both left at their default values.
                            Naam = "doorlaat_niveau"
                        },
                        new Parameter
                        {
                            Naam = "doorlaat_diameter"
                        }
                    }
                }
            };

            // Four legends: Balans, Overlast, Lediging and Benutten. Each matches, colour for
            // colour, one of the four chart lists further down. A term that appears in several
            // legends keeps the same brush and RGB text everywhere it appears.
            this.Legendas = new ObservableCollection<Legenda>
            {
                new Legenda
                {
                    // Balans has all nine terms, one per series in BalansGrafiekParameters, with
                    // the same colour on each pair. For example, bevochtigd and Vrz.vcht both use
                    // #008080, and overgelopen and Vrz.ovl both use #C96009.
                    Omschrijving = "Balans",
                    Kleuren = new ObservableCollection<LegendaKleur>
                    {
                        new LegendaKleur
                        {
                            // The RGB text is the same colour written as three zero-padded decimal
                            // bytes. #376092 splits into 0x37, 0x60 and 0x92, which are 55, 96 and
                            // 146, written "055,096,146". The brush and the text are stored
                            // separately, so changing a colour means editing both.
                            Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#376092"),
                            Term = "neerslag",
                            RGB = "055,096,146",
                            Omschrijving = "hoeveelheid water die is gevallen op het particuliere en/of openbare terrein."
                        },
                        new LegendaKleur
                        {
                            Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#C00000"),
                            Term = "overlast",
                            RGB = "192,000,000",
                            Omschrijving = "water geborgen boven het drempelniveau van de woning, met als gevolg dat de woning onderloopt."
                        },
                        new LegendaKleur
                        {
                            Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#92D050"),
                            Term = "op straat",
                            RGB = "146,208,080",
                            Omschrijving = "water dat bovengronds wordt geborgen zonder schadelijke gevolgen voor de woning."
                        },
                        new LegendaKleur
                        {
                            Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#008080"),
                            Term = "bevochtigd",
                            RGB = "000,128,128",
                            Omschrijving = "opslag van water in toplaag van diverse perceelonderdelen, lediging alleen mogelijk via verdamping."
                        },
                        new LegendaKleur
                        {
                            Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#558ED5"),
                            Term = "geborgen",
                            RGB = "085,142,213",
                            Omschrijving = "opslag (berging) van water in regenwatervoorzieningen en in de toplagen van verhardingen, tuinen en daken."
                        },
                        new LegendaKleur
                        {
                            Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#C6D9F1"),
                            Term = "verdampt",
                            RGB = "198,217,241",
                            Omschrijving = "verdamping van water naar de atmosfeer vanuit de vochtberging van de diverse onderdelen."
                        },
                        new LegendaKleur
                        {
                            Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#B9CD96"),
                            Term = "geïnfiltreerd",
                            RGB = "185,205,150",
                            Omschrijving = "infiltratie van water in de ondergrond via de tuin, de open verhardingen en de infiltratievoorzieningen."
                        },
                        new LegendaKleur
                        {
                            Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#953735"),
                            Term = "geledigd",
                            RGB = "149,055,053",
                            Omschrijving = "afvoer via het rioolgemaal naar de zuivering of toevoer naar de woning voor het benutten van regenwater."
                        },
                        new LegendaKleur
                        {
                            Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#C96009"),
                            Term = "overgelopen",
                            RGB = "201,096,009",
                            Omschrijving = "water dat via de riolering of de straat is overgelopen naar het oppervlaktewater."
                        }
                    }
                },
                new Legenda
                {
                    Omschrijving = "Overlast",
                    Kleuren = new ObservableCollection<LegendaKleur>
                    {
                        new LegendaKleur
                        {
                            // The Overlast legend reuses five Balans terms with identical colours,
                            // RGB text and descriptions. It lists them from neerslag through
                            // bevochtigd, geborgen and op straat to overlast, the same order as
                            // the series in OverlastGrafiekParameters.
                            Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#376092"),
                            Term = "neerslag",
                            RGB = "055,096,146",
                            Omschrijving = "hoeveelheid water die is gevallen op het particuliere en/of openbare terrein."
                        },
                        new LegendaKleur
                        {
                            Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#008080"),
                            Term = "bevochtigd",
                            RGB = "000,128,128",
                            Omschrijving = "opslag van water in toplaag van diverse perceelonderdelen, lediging alleen mogelijk via verdamping."
                        },
                        new LegendaKleur
                        {
                            Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#558ED5"),
                            Term = "geborgen",
                            RGB = "085,142,213",
                            Omschrijving = "opslag (berging) van water in regenwatervoorzieningen en in de toplagen van verhardingen, tuinen en daken."
                        },
                        new LegendaKleur
                        {
                            Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#92D050"),
                            Term = "op straat",
                            RGB = "146,208,080",
                            Omschrijving = "water dat bovengronds wordt geborgen zonder schadelijke gevolgen voor de woning."
                        },
                        new LegendaKleur
                        {
                            Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#C00000"),
                            Term = "overlast",
                            RGB = "192,000,000",
                            Omschrijving = "water geborgen boven het drempelniveau van de woning, met als gevolg dat de woning onderloopt."
                        }
                    }
                },
                new Legenda
                {
                    Omschrijving = "Lediging",
                    Kleuren = new ObservableCollection<LegendaKleur>
                    {
                        new LegendaKleur
                        {
                            // The Lediging legend keeps the geledigd colour. Its description ends
                            // after "naar de zuivering" and leaves out the part about supplying
                            // the house that the Balans entry has.
                            Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#376092"),
                            Term = "neerslag",
                            RGB = "055,096,146",
                            Omschrijving = "hoeveelheid water die is gevallen op het particuliere en/of openbare terrein."
                        },
                        new LegendaKleur
                        {
                            Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#953735"),
                            Term = "geledigd",
                            RGB = "149,055,053",
                            Omschrijving = "afvoer via het rioolgemaal naar de zuivering."
                        }
                    }
                },
                new Legenda
                {
                    Omschrijving = "Benutten",
                    Kleuren = new ObservableCollection<LegendaKleur>
                    {
                        new LegendaKleur
                        {
                            // The "#80" prefix gives alpha 128, about 50% opacity. This lets the
                            // requested amount show as a pale version of the "benut" colour,
                            // #953735.
                            Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#80953735"),
                            Term = "watervraag",
                            RGB = "149,055,053",
                            Omschrijving = "gewenste hoeveelheid regenwater om te benutten voor huishoudelijk gebruik."
                        },
                        new LegendaKleur
                        {
                            Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#953735"),
                            Term = "benut",
                            RGB = "149,055,053",
                            Omschrijving = "beschikbare hoeveelheid regenwater om te benutten voor huishoudelijk gebruik."
                        }
                    }
                }
            };

            // Nine series settings, each filling one typed slot of Parameter: Bool, String,
            // DateTime or Double. Double is assigned quoted text such as "1440", so that slot
            // holds a string. Both Bool switches, Neerslag_reeks_aan and Neerslag_reeks_set_aan,
            // start false; one is listed first and the other last.
            this.ReeksParameters = new ObservableCollection<Parameter>
            {
                new Parameter
                {
                    // Datum_begin and Datum_eind below are the first and last day of one calendar
                    // year, so the default span covers a single whole year.
                    Naam = "Neerslag_reeks_aan",
                    Bool = false
                },
                new Parameter
                {
                    Naam = "Neerslag_reeks_set",
                    String = "DIG_15m"
                },
                new Parameter
                {
                    Naam = "Neerslag_reeks",
                    String = "D260"
                },
                new Parameter
                {
                    Naam = "Datum_begin",
                    DateTime = new DateTime(1966,1,1)
                },
                new Parameter
                {
                    Naam = "Datum_eind",
                    DateTime = new DateTime(1966,12,31)
                },
                new Parameter
                {
                    Naam = "Vdp_reeks",
                    String = "standaard"
                },
                new Parameter
                {
                    Naam = "Overloop_pauze",
                    Double = "1440"
                },
                new Parameter
                {
                    Naam = "Neerslag_pauze",
                    Double = "300"
                },
                new Parameter
                {
                    Naam = "Neerslag_reeks_set_aan",
                    Bool = false
                }
            };

            // The three BuiParameters follow the same pattern: two numeric values given as text,
            // "2" and "360", and Bui_aangepast as a Bool that starts false.
            this.BuiParameters = new ObservableCollection<Parameter>
            {
                new Parameter
                {
                    Naam = "Vdp_snelheid",
                    Double = "2"
                },
                new Parameter
                {
                    Naam = "Max_duur",
                    Double = "360"
                },
                new Parameter
                {
                    Naam = "Bui_aangepast",
                    Bool = false
                }
            };
            // Buien starts with no entries; the constructor creates no Bui objects.
            this.Buien = new ObservableCollection<Bui>();

            // No result sets exist after construction. The chart lists below only name the series
            // and give them labels and colours.
            this.ResultatenCollectie = new ObservableCollection<Resultaten>();

            // Nineteen result series names: four with the Inl. prefix, then fifteen with Vrz.
            // Every Naam used by the four chart lists below appears here with identical spelling.
            // Renaming a series here without changing the chart entry leaves the two out of step.
            this.TijdVerloopResultaat = new ObservableCollection<ResultaatParameter>()
            {
                new ResultaatParameter
                {
                    // Each ResultaatParameter gets only a Naam, so its other members stay at the
                    // class defaults. Vrz.led_ref, Vrz.led1 and Vrz.led2 are kept next to Vrz.led,
                    // and Vrz.brg_sys, Vrz.brg_wos and Vrz.brg_lst share the brg_ stem.
                    Naam = "Inl.nsl",
                },
                new ResultaatParameter
                {
                    Naam = "Inl.nsl_ref",
                },
                new ResultaatParameter
                {
                    Naam = "Inl.vdp",
                },
                new ResultaatParameter
                {
                    Naam = "Inl.vcht",
                },
                new ResultaatParameter
                {
                    Naam = "Vrz.in",
                },
                new ResultaatParameter
                {
                    Naam = "Vrz.vdp",
                },
                new ResultaatParameter
                {
                    Naam = "Vrz.inf",
                },
                new ResultaatParameter
                {
                    Naam = "Vrz.led",
                },
                new ResultaatParameter
                {
                    Naam = "Vrz.led_ref",
                },
                new ResultaatParameter
                {
                    Naam = "Vrz.led1",
                },
                new ResultaatParameter
                {
                    Naam = "Vrz.led2",
                },
                new ResultaatParameter
                {
                    Naam = "Vrz.vcht",
                },
                new ResultaatParameter
                {
                    Naam = "Vrz.brg_sys",
                },
                new ResultaatParameter
                {
                    Naam = "Vrz.ovl",
                },
                new ResultaatParameter
                {
                    Naam = "Vrz.mvd",
                },
                new ResultaatParameter
                {
                    Naam = "Vrz.drl",
                },
                new ResultaatParameter
                {
                    Naam = "Vrz.brg_wos",
                },
                new ResultaatParameter
                {
                    Naam = "Vrz.brg_lst",
                },
                new ResultaatParameter
                {
                    Naam = "Vrz.wos",
                },
            };
            
            // Nine Balans series. Six are marked Onder, Vrz.brg_wos and Vrz.brg_lst are marked
            // Boven, and Inl.nsl is marked Neerslag and listed last. Each Naam matches a
            // TijdVerloopResultaat entry, and each colour matches the Balans legend term for the
            // same quantity.
            this.BalansGrafiekParameters = new ObservableCollection<GrafiekParameter>
            {
                new GrafiekParameter
                {
                    // The labels differ in text from the legend terms while sharing their colours.
                    // The "(v)" in the first two labels is not in the terms bevochtigd and
                    // geborgen, and "water op straat" here is "op straat" in the legend.
                    Naam = "Vrz.vcht",
                    Omschrijving = "bevochtigd (v)",
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#008080"),
                    Onder = true
                },
                new GrafiekParameter
                {
                    Naam = "Vrz.brg_sys",
                    Omschrijving = "geborgen (v)",
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#558ED5"),
                    Onder = true
                },
                new GrafiekParameter
                {
                    Naam = "Vrz.vdp",
                    Omschrijving = "verdampt",
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#C6D9F1"),
                    Onder = true
                },
                new GrafiekParameter
                {
                    Naam = "Vrz.inf",
                    Omschrijving = "geïnfiltreerd",
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#B9CD96"),
                    Onder = true
                },
                new GrafiekParameter
                {
                    Naam = "Vrz.led",
                    Omschrijving = "geledigd",
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#953735"),
                    Onder = true
                },
                new GrafiekParameter
                {
                    Naam = "Vrz.ovl",
                    Omschrijving = "overgelopen",
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#C96009"),
                    Onder = true
                },
                new GrafiekParameter
                {
                    Naam = "Vrz.brg_wos",
                    Omschrijving = "water op straat",
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#92D050"),
                    Boven = true
                },
                new GrafiekParameter
                {
                    Naam = "Vrz.brg_lst",
                    Omschrijving = "overlast",
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#C00000"),
                    Boven = true
                },
                new GrafiekParameter
                {
                    Naam = "Inl.nsl",
                    Omschrijving = "neerslag",
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#376092"),
                    Neerslag = true
                }
            };
            // The Overlast chart puts Inl.nsl first, while Balans lists it last. It leaves
            // Vrz.brg_wos and Vrz.brg_lst without Onder or Boven, where Balans marks them Boven,
            // so their placement flags keep the GrafiekParameter defaults.
            this.OverlastGrafiekParameters = new ObservableCollection<GrafiekParameter>
            {
                new GrafiekParameter
                {
                    // Inl.nsl keeps the same label, colour and Neerslag flag as in the Balans
                    // list; only its position in the list changes.
                    Naam = "Inl.nsl",
                    Omschrijving = "neerslag",
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#376092"),
                    Neerslag = true
                },
                new GrafiekParameter
                {
                    Naam = "Vrz.vcht",
                    Omschrijving = "bevochtigd (v)",
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#008080"),
                    Onder = true
                },
                new GrafiekParameter
                {
                    Naam = "Vrz.brg_sys",
                    Omschrijving = "geborgen (v)",
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#558ED5"),
                    Onder = true
                },
                new GrafiekParameter
                {
                    Naam = "Vrz.brg_wos",
                    Omschrijving = "water op straat",
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#92D050"),
                },
                new GrafiekParameter
                {
                    Naam = "Vrz.brg_lst",
                    Omschrijving = "overlast",
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#C00000"),
                }
            };
            // The Lediging chart reads Inl.nsl_ref, not Inl.nsl, for its first series, under the
            // same "neerslag" label and colour the other charts use for Inl.nsl. Vrz.led has no
            // placement flag set.
            this.LedigingGrafiekParameters = new ObservableCollection<GrafiekParameter>
            {
                new GrafiekParameter
                {
                    Naam = "Inl.nsl_ref",
                    Omschrijving = "neerslag",
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#376092"),
                    Neerslag = true
                },
                new GrafiekParameter
                {
                    Naam = "Vrz.led",
                    Omschrijving = "geledigd",
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#953735")
                }
            };
            // In the Benutten chart the Neerslag flag is on Vrz.led_ref, labelled watervraag and
            // drawn with the half-transparent #80953735 brush. So the flag is not tied to the Inl.
            // series. Vrz.led, labelled benut, uses the opaque form of the same colour.
            this.BenuttenGrafiekParameters = new ObservableCollection<GrafiekParameter>
            {
                new GrafiekParameter
                {
                    Naam = "Vrz.led_ref",
                    Omschrijving = "watervraag",
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#80953735"),
                    Neerslag = true
                },
                new GrafiekParameter
                {
                    Naam = "Vrz.led",
                    Omschrijving = "benut",
                    Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#953735"),
                }
            };
            // A new GrafiekControl is created with the model, after all four chart lists have been
            // built.
            this.GrafiekControl = new GrafiekControl();

            // ResultaatTabellen starts empty, like Buien and ResultatenCollectie.
            ResultaatTabellen = new ObservableCollection<ResultaatTabel>();

            // Relaties is created last, with a parameterless constructor, so it is given nothing
            // from the collections built above.
            this.Relaties = new Relaties();
        }        

        public Relaties Relaties { get; set; }

        public Instellingen Instellingen { get; set; }

        public ResultaatInstellingen ResultaatInstellingen { get; set; }

        public ObservableCollection<Schematisering> Schematiseringen { get; set; }

        public ObservableCollection<Parameter> Administratie { get; set; }

        public ObservableCollection<ElementType> Rioolstelsels { get; set; }

        /// <summary>
        /// Like OpritOpties, this stays a List&lt;string&gt;, so replacing the list or changing its
        /// contents does not notify anything bound to it.
        /// </summary>
        public System.Collections.Generic.List<string> DakRichtingen { get; set; }

        public System.Collections.Generic.List<string> OpritOpties { get; set; }

        public ObservableCollection<Onderdeel> Onderdelen { get; set; }

        public ObservableCollection<IndelingGroep> IndelingGroepen { get; set; }

        public ObservableCollection<ElementGroep> ElementGroepen { get; set; }
        /// <summary>
        /// Kept apart from ElementGroepen, so the indices 0 to 6 that Elementen uses for its groups
        /// are not shared with the two below-ground groups.
        /// </summary>
        public ObservableCollection<ElementGroep> OnderwaterElementGroepen { get; set; }

        /// <summary>
        /// Positions here are fixed by the constructor: index 0 is the hidden placeholder, and
        /// Elementen[10] and Elementen[2] are the pair joined through DoorlaatBestemming.
        /// </summary>
        public ObservableCollection<Element> Elementen { get; set; }

        public ObservableCollection<Element> OnderwaterElementen { get; set; }

        public ObservableCollection<ElementType> ElementTypen { get; set; }
        
        public ObservableCollection<Legenda> Legendas { get; set; }
        
        public ObservableCollection<Parameter> ReeksParameters { get; set; }

        public ObservableCollection<Parameter> BuiParameters { get; set; }

        public ObservableCollection<Bui> Buien { get; set; }

        public ObservableCollection<Resultaten> ResultatenCollectie { get; set; }
        
        public ObservableCollection<ResultaatParameter> TijdVerloopResultaat { get; set; }

        public ObservableCollection<GrafiekParameter> BalansGrafiekParameters { get; set; }

        public ObservableCollection<GrafiekParameter> OverlastGrafiekParameters { get; set; }

        public ObservableCollection<GrafiekParameter> LedigingGrafiekParameters { get; set; }

        public ObservableCollection<GrafiekParameter> BenuttenGrafiekParameters { get; set; }

        public GrafiekControl GrafiekControl { get; set; }

        public ObservableCollection<ResultaatTabel> ResultaatTabellen { get; set; }

        public ObservableCollection<string> Snelheden { get; set; }
    }
}
