public static class CIGEnums
{
    // The default value is a building not yet placed.
    public enum BuildingState
    {
        None,
        Constructing,
        Normal,
        Demolishing,
        WaitingForDemolishing
    }

    public enum Status
    {
        None,
        Moving,
        Preview
    }

    public enum PlingType
    {
        XP,
        Gold,
        Cash
    }

    public enum BuildingPopupContent
    {
        Info,
        Activate
    }

    public enum BuildingProperty
    {
        Happiness,
        ConstructionXp
    }

    public enum BuildingIcon
    {
        MoveArrow
    }

    // Numbered as a tile's requiredGridType names them.
    public enum ElementType
    {
        None,
        Grass,
        Sand,
        Water,
        Swamp,
        DriedSwamp
    }
}
