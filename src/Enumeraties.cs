namespace Perceel
{
    /// <summary>
    /// Positions in Element.Maatregelen, in the order of the measures grid: 0 uit/aan,
    /// 1 oppervlak, 2 peil, 3 primair, 4 secundair, 5 tertiair, 6 afvoer naar, 7 overloop naar.
    /// </summary>
    public enum ElementMaatregelen
    {
        Actief = 0,
        NiveauRegeling = 2,
        Afvoeren = 6,
        Overstorten = 7
    }

    /// <summary>
    /// Positions in the Maatregelen of the overflow pipe: 0 uit/aan, 1 instroompeil
    /// (doorlaatniveau), 2 diameter, 3 the type of the pipe.
    /// </summary>
    public enum OnderwaterMaatregelen
    {
        Actief = 0,
        NiveauRegeling = 1,
        TypeWier = 3
    }

    /// <summary>
    /// Positions in ViewModel.OnderwaterElementen: 0 "ondergrond", 1 "overloopleiding".
    /// </summary>
    public enum OnderwaterElementen
    {
        Wier = 1
    }

    /// <summary>
    /// Positions in Maatregel.Waarden: 0 the measure value ("referentie"), 1 to 3 the variants.
    /// </summary>
    public enum MaatregelVarianten
    {
        PrimairComplex = 0
    }

    /// <summary>
    /// Positions in the list of simulations: 0 uitgangssituatie, 1 maatregel, 2 to 4 variant 1 to 3.
    /// </summary>
    public enum SimulatieNrs
    {
        Maatregel = 1
    }

    /// <summary>
    /// The type code of a relation between two facilities, as the engine reports it
    /// (RelatieResultaat.Type).
    /// </summary>
    public enum RelatieType
    {
        // 1: storage exchange, water that moves both ways between two coupled facilities
        // through a passage (for example a terrace and the street).
        Bergen = 1,
        // 2: overflow, water that spills from a facility into its overflow destination.
        Overstorten = 2
    }
}
