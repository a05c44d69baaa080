/// <summary>
/// Base for a timed effect that CIGAdBuilding creates after a watched video: Begin starts it and
/// End undoes it.
/// </summary>
public abstract class AdBuildingEffect
{
    public abstract void Begin();

    public abstract void End();
}
