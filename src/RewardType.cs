/// <summary>
/// Reward kinds of the luck wheel config "Type" array (DataLuck.GetReward): 1 pays diamonds.
/// </summary>
public enum RewardType
{
    Diamond = 1
}
