using System.IO;
using UnityEngine;

namespace RaceForNuts
{
    /// <summary>
    /// Records where the player goes, dies and takes the nut on the current map, and writes the
    /// map's heat map (HeatmapGrid's JSON) to Heatmaps/&lt;map&gt;.json in the persistent data folder
    /// when the level is finished. Deaths and reloads of the same map add to one record; a finish
    /// starts a new one.
    /// </summary>
    public class LevelHeatMap : MonoBehaviour
    {
        private const string Folder = "Heatmaps";

        private PlayerScript player;
        private HeatmapData data = new HeatmapData();
        private string mapName;

        public void SetPlayer(PlayerScript player)
        {
            // Called on every map ready with the same player, so the old handlers go first.
            if (this.player != null)
            {
                this.player.HeatmapAction -= OnPlayerAction;
                this.player.Died -= OnPlayerDied;
                this.player.OnPlayerTakeNut -= OnPlayerTakeNut;
            }
            this.player = player;
            player.HeatmapAction += OnPlayerAction;
            player.Died += OnPlayerDied;
            player.OnPlayerTakeNut += OnPlayerTakeNut;
        }

        public void OnBegin()
        {
            // The name is taken on the first begin of a record: a map restored from a snapshot
            // gets a scene of another name.
            if (data.points.Count == 0)
            {
                mapName = FindObjectOfType<SceneController>().currentMap.Value.name;
            }
            data.AddPosition(player.Position, HeatmapData.HeatmapEventType.Begin);
        }

        public void OnFinish()
        {
            data.AddPosition(player.Position, HeatmapData.HeatmapEventType.Finish);
            var folder = Path.Combine(Application.persistentDataPath, Folder);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, mapName + ".json"), new HeatmapGrid(data).GetJson(mapName, Config.Version));
            data = new HeatmapData();
        }

        private void OnPlayerAction(PlayerScript player)
        {
            data.AddPosition(player.Position, HeatmapData.HeatmapEventType.Position);
        }

        private void OnPlayerDied(BasePlayerScript player)
        {
            data.AddPosition(player.Position, HeatmapData.HeatmapEventType.Death);
        }

        private void OnPlayerTakeNut(PlayerScript player)
        {
            data.AddPosition(player.Position, HeatmapData.HeatmapEventType.TakeNut);
        }
    }
}
