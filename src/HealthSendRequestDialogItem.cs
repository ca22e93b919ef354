/*
 * A selectable row that shows a Facebook user's name and picture, loaded once the SDK is
 * initialized. Clicking anywhere on the row flips its toggle, and each toggle change calls
 * toggleChanged.
 */
using System;
using System.Collections;

using Facebook.Unity;

using TMPro;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HealthSendRequestDialogItem : MonoBehaviour, IPointerClickHandler
{
    public Toggle toggle;
    public TextMeshProUGUI text;
    public Image photo;

    public Action toggleChanged;

    public string id;

    void Awake()
    {
        toggle.onValueChanged.AddListener(v => toggleChanged.SafeInvoke());
    }

    public bool Selected
    {
        get { return toggle.isOn; }
        set { toggle.isOn = value; }
    }

    public void SetPlayer(string id)
    {
        this.id = id;
        // id is stored before the asynchronous load starts, so the row keeps its identity even if
        // the Graph calls fail.
        YieldUtils.Run(SetPlayerRoutine(id));
    }

    IEnumerator SetPlayerRoutine(string id)
    {
        while (!FB.IsInitialized)
        {
            yield return null;
        }

        // This placeholder stays if the name request returns an error.
        text.text = "...";
        FB.API(id, HttpMethod.GET, r => {
            if (!string.IsNullOrEmpty(r.Error)) return;
            text.text = r.ResultDictionary["name"].ToString();
        });

        photo.sprite = null;
        // Requests a 134 by 134 picture. If no texture comes back, photo stays empty.
        FB.API(id + "/picture?height=134&width=134", HttpMethod.GET, r => {
            if (r.Texture == null) return;
            Rect rect = new Rect(0, 0, r.Texture.width, r.Texture.height);
            photo.sprite = Sprite.Create(r.Texture, rect, rect.center);
        });
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Selected = !Selected;
    }
}
