using UnityEngine;

/// <summary>
/// Opens and closes the dialogs of the loaded DialogsLayer.
/// </summary>
public static class Dialogs
{
    /// <summary>
    /// Returns the opened dialog, so the caller can go on with its own Show.
    /// </summary>
    public static T Show<T>() where T : Component
    {
        return Object.FindObjectOfType<DialogsLayer>().Show<T>();
    }

    /// <summary>
    /// A missing dialog is ignored.
    /// </summary>
    public static void Close<T>(T dialog) where T : Component
    {
        Component component = dialog;
        if (component == null)
            return;
        var layer = component.GetComponentInParent<DialogsLayer>();
        if (layer != null)
            layer.Close(component);
        else
            component.gameObject.SetActive(false);
    }
}
