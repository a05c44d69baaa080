public class CinemaAdBuildingEffect : AdBuildingEffect
{
    // While it runs, building timers run twice as fast.
    public override void Begin()
    {
        HappinessBuilding.SpeedFactor *= 2;
    }

    public override void End()
    {
        HappinessBuilding.SpeedFactor /= 2;
    }
}
