namespace RaceForNuts
{
    /// <summary>
    /// The player's resources in play. They live in the saved data, so they are kept with it, and a
    /// new DataBase starts from what was saved last.
    /// </summary>
    public class DataBase
    {
        public static DataBase instance;

        public DataBase()
        {
            PersistentStorage.Load();
        }

        public ResourcesData ResourcesData
        {
            get { return PersistentStorage.data.Resources; }
        }
    }
}
