/*
 * String extensions that build a CutSceneStage through its implicit string conversion. They load
 * sprites by name from the Resources folders "CutsceneActors/" and "CutsceneMaps/".
 */
using UnityEngine;

namespace CutSceneUtils
{
    public static class CutSceneUtils
    {
        public static CutSceneStage WithImage(this string message, Sprite image)
        {
            CutSceneStage stage = message;
            stage.actorImage = image;
            return stage;
        }

        public static CutSceneStage WithImage(this string message, string name)
        {
            // If no sprite is found, Resources.Load returns null, and the stage then keeps the
            // current actor image.
            return WithImage(message, Resources.Load<Sprite>("CutsceneActors/" + name));
        }

        public static CutSceneStage ShowMap(this string message, string name)
        {
            CutSceneStage stage = message;
            stage.mapImage = Resources.Load<Sprite>("CutsceneMaps/" + name);
            stage.mapState = true;
            return stage;
        }

        /// <summary>
        /// No map sprite is set; the stage only switches the map state off.
        /// </summary>
        public static CutSceneStage HideMap(this string message)
        {
            CutSceneStage stage = message;
            stage.mapState = false;
            return stage;
        }
    }
}
