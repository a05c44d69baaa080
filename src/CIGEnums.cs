public static class CIGEnums
{
    public enum PlingType
    {
        XP,
        Gold,
        Cash
    }

    public enum Status
    {
        None,
        Moving,
        Preview
    }
}
