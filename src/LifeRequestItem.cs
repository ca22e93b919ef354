using System;
using System.Collections;

using Facebook.Unity;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of the lives inbox: the friend's name and photo, what they did, and the button whose click
/// performs the row's Action (accept the life or answer the ask).
/// </summary>
public class LifeRequestItem : MonoBehaviour
{
    public TextMeshProUGUI nameField;
    public TextMeshProUGUI messageField;
    public Image photo;

    public Action Action;

    public void Set(string fbUserId, string message)
    {
        messageField.text = message;
        YieldUtils.Run(SetPlayerRoutine(fbUserId));
    }

    /// <summary>
    /// Name and photo load as HealthSendRequestDialogItem loads them, each on its own.
    /// </summary>
    IEnumerator SetPlayerRoutine(string id)
    {
        while (!FB.IsInitialized)
        {
            yield return null;
        }

        nameField.text = "...";
        FB.API(id, HttpMethod.GET, r => {
            nameField.text = r.ResultDictionary["name"].ToString();
        });

        photo.sprite = null;
        FB.API(id + "/picture?height=134&width=134", HttpMethod.GET, r => {
            Rect rect = new Rect(0, 0, r.Texture.width, r.Texture.height);
            photo.sprite = Sprite.Create(r.Texture, rect, rect.center);
        });
    }

    public void PerformAction()
    {
        Action.SafeInvoke();
    }
}
