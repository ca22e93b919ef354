using System;
using Facebook.Unity;
using RaceForNuts;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Views.Settings
{
    /// <summary>
    /// The settings tab of the settings window (music, effects, language). It also signs the player
    /// in to Facebook for every screen that needs it.
    /// </summary>
    public class Settings : MonoBehaviour
    {
        /// <summary>
        /// Already signed in: onSuccess at once. Otherwise a login asking Config.FacebookPermissions;
        /// on success the player's id is kept and FBLinkEvent sent before onSuccess, else onFail.
        /// </summary>
        public static void FBLogin(Action onSuccess, Action onFail)
        {
            if (FB.IsLoggedIn)
            {
                onSuccess.SafeInvoke();
                return;
            }

            FB.LogInWithReadPermissions(Config.FacebookPermissions, result =>
            {
                if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
                {
                    onFail.SafeInvoke();
                    return;
                }

                PersistentStorage.data.FaceBookId = result.ResultDictionary["user_id"].ToString();
                PersistentStorage.Save();
                GlobalEventBus.Send(new FBLinkEvent());
                onSuccess.SafeInvoke();
            });
        }
    }
}
