// Stand-in for Facebook.Unity.Editor.Dialogs.MockLoginDialog (the Facebook SDK's editor login dialog, not rebuilt).
// FB.LogInWithReadPermissions opens one for each successful login, holding the session's access token. The debug
// login panel (SocialNetwork) drives it by reflection: it puts a token in the private field accessToken and calls
// the private SendSuccessResult, which makes that token the session's token and closes the dialog. The local user has
// already answered, so a dialog nobody drives closes itself on its first frame.

using UnityEngine;

namespace Facebook.Unity.Editor.Dialogs
{
    public class MockLoginDialog : MonoBehaviour
    {
        private string accessToken;

        internal static void Open(string token)
        {
            var dialog = new GameObject("MockLoginDialog").AddComponent<MockLoginDialog>();
            dialog.accessToken = token;
        }

        private void SendSuccessResult()
        {
            if (!string.IsNullOrEmpty(accessToken))
            {
                FB.Host.AccessToken = accessToken;
            }
            Destroy(gameObject);
        }

        private void Update()
        {
            Destroy(gameObject);
        }
    }
}
