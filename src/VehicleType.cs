namespace PCIS
{
    public enum VehicleType
    {
        None,
        Car
    }
}
