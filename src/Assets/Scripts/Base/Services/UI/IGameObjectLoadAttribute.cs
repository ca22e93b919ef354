/*
 * Contract for loading a GameObject and later unloading it.
 */
using UnityEngine;

namespace Assets.Scripts.Base.Services.UI
{
    public interface IGameObjectLoadAttribute
    {
        GameObject LoadGameObject();
        void UnloadGameObject();
    }
}
