/// <summary>
/// An ongoing reward for one named building, active from creation until Claim is called.
/// </summary>
public class FreeBuildingReward : IOngoingReward
{
    public FreeBuildingReward(string buildingName)
    {
        BuildingName = buildingName;
        IsActive = true;
    }

    public string BuildingName { get; private set; }

    public bool IsActive { get; private set; }

    public void Claim()
    {
        IsActive = false;
    }
}
