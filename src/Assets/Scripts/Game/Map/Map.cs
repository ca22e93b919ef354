/*
 * Holds a map's name, assigned through the public constructor.
 */
namespace Assets.Scripts.Game.Map
{
    public class Map
    {
        public string MapName;

        private Map()
        {}

        public Map(string name)
        {
            MapName = name;
        }
    }
}
