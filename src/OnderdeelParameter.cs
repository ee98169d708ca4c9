namespace Perceel
{
    /// <summary>
    /// A fixed engine setting of an Onderdeel (type, deb_ovl, bst_led, ...) with its starting
    /// value. Settings with Opslaan false are used but not written to the engine input.
    /// </summary>
    public class OnderdeelParameter
    {
        public string Omschrijving { get; set; }

        public string Code { get; set; }

        public string BeginWaarde { get; set; }

        public bool Opslaan { get; set; }

        public OnderdeelParameter() { Opslaan = true; }
    }
}
