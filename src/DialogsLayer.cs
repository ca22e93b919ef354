using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The layer under which the dialogs live. A dialog is the child that has its component, made on
/// first use from the prefab "Dialogs/TypeName" in Resources and reused after that. One shared
/// backdrop, "Blocker", with a Button, sits right behind the top open dialog.
/// </summary>
public class DialogsLayer : MonoBehaviour, IDialogsFactory
{
    public const string DialogsPath = "Dialogs/";

    private readonly List<Component> opened = new List<Component>();
    private Button blocker;

    /// <summary>
    /// A dialog that the scene holds open wakes with it and is closed here, before the first frame.
    /// </summary>
    private void Start()
    {
        foreach (Transform dialog in transform)
            if (!opened.Exists(open => open.transform == dialog))
                dialog.gameObject.SetActive(false);
    }

    public T GetDialog<T>()
    {
        foreach (Transform child in transform)
        {
            var dialog = child.GetComponent<T>();
            if (dialog != null)
                return dialog;
        }
        var prefab = Resources.Load(DialogsPath + typeof(T).Name, typeof(T)) as Component;
        if (prefab == null)
            return default(T);
        return (T)(object)Instantiate(prefab, transform, false);
    }

    /// <summary>
    /// Opens the dialog on top of the open ones, or brings it to the top if it is open already.
    /// </summary>
    public T Show<T>() where T : Component
    {
        var dialog = GetDialog<T>();
        opened.Remove(dialog);
        opened.Add(dialog);
        dialog.gameObject.SetActive(true);
        UpdateBlocker();
        return dialog;
    }

    public void Close(Component dialog)
    {
        opened.Remove(dialog);
        dialog.gameObject.SetActive(false);
        UpdateBlocker();
    }

    private void UpdateBlocker()
    {
        // A dialog switched off or destroyed by other means no longer counts as open.
        opened.RemoveAll(dialog => dialog == null || !dialog.gameObject.activeSelf);
        if (opened.Count == 0)
        {
            if (blocker != null)
                blocker.gameObject.SetActive(false);
            return;
        }
        if (blocker == null)
        {
            var backdrop = new GameObject("Blocker");
            backdrop.transform.SetParent(transform, false);
            backdrop.AddComponent<Image>();
            blocker = backdrop.AddComponent<Button>();
        }
        blocker.gameObject.SetActive(true);
        blocker.transform.SetAsLastSibling();
        opened[opened.Count - 1].transform.SetAsLastSibling();
    }
}
