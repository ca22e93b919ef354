/// <summary>
/// Sent once a rewarded ad has been watched; the sender credits the reward, the main menu only
/// animates it.
/// </summary>
public struct AdsRewardEvent
{
}
