/*
 * Serializable enum selecting an editor window: Choise, Analytics or Notifications.
 */
using System;

namespace DTDEditor
{
    [Serializable]
    public enum DTDEditorWindow
    {
        Choise,
        Analytics,
        Notifications
    }
}
