using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RaceForNuts
{
    /// <summary>
    /// The ordered list of the game's maps, one per level. The game ships it as the data asset
    /// MapList.json.
    /// </summary>
    [CreateAssetMenu]
    public class MapListAsset : ScriptableObject
    {
        /// <summary>
        /// When set, each map scene is fetched from the asset bundles before it is loaded.
        /// </summary>
        public static bool LoadMapsFromServer;

        public List<MapInfo> mapsList = new List<MapInfo>();

        /// <summary>
        /// Runs from the map of the player's current level (level 1 is the first map) to the end of
        /// the list; past the end of the list the last map is played again.
        /// </summary>
        public IEnumerator<MapInfo> GetMapsIterator()
        {
            var first = Mathf.Min(PersistentStorage.data.Level, mapsList.Count) - 1;
            return mapsList.Skip(first).GetEnumerator();
        }
    }

    [Serializable]
    public class MapInfo
    {
        /// <summary>
        /// The name of the map's scene.
        /// </summary>
        public string name;

        /// <summary>
        /// Seconds on the level's clock.
        /// </summary>
        public int time;
    }
}
