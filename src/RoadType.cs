namespace PCIS
{
    public enum RoadType
    {
        None,
        Street
    }
}
