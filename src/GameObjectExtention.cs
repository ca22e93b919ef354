using UnityEngine;

public static class GameObjectExtention
{
    /// <summary>
    /// Skips a missing object, and leaves the object alone when it is already in that state.
    /// </summary>
    public static void SetActiveChecked(this GameObject gameObject, bool active)
    {
        if (gameObject != null && gameObject.activeSelf != active)
            gameObject.SetActive(active);
    }
}
