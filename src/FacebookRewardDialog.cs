using RaceForNuts;
using UnityEngine;

/// <summary>
/// Thanks the player for linking a Facebook account: Config.FacebookLinkReward gold, once per
/// account. The accounts already rewarded are kept in PlayerPrefs.
/// </summary>
public class FacebookRewardDialog : MonoBehaviour
{
    private const string RewardedKey = "FacebookLinkReward_";

    public static bool HasReward
    {
        get
        {
            string id = PersistentStorage.data.FaceBookId;
            return !string.IsNullOrEmpty(id) && !PlayerPrefs.HasKey(RewardedKey + id);
        }
    }

    /// <summary>
    /// The dialog's button: gives the reward, if it is still due, and closes.
    /// </summary>
    public void TakeReward()
    {
        if (HasReward)
        {
            PlayerPrefs.SetInt(RewardedKey + PersistentStorage.data.FaceBookId, 1);
            DataBase.instance.ResourcesData.Gold.Value += Config.FacebookLinkReward;
            PersistentStorage.Save();
        }
        Dialogs.Close(this);
    }
}
