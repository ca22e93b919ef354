using UnityEngine;

/// <summary>
/// The parent of the home map's objects, so that code knowing only an object's name can bring it
/// into view.
/// </summary>
public class MapObjectsContainer : MonoBehaviour
{
    public static MapObjectsContainer Instance;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The map camera moves smoothly to the child object of that name.
    /// </summary>
    public void FocusOn(string objectName)
    {
        MapController.Instance.camera.LookAt(transform.Find(objectName).position, true);
    }
}
