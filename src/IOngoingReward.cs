/// <summary>
/// A reward that stays in effect for as long as IsActive is true.
/// </summary>
public interface IOngoingReward
{
    bool IsActive { get; }
}
