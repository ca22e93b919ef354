namespace Assets.Scripts.Game.UI.Views.Store.Boosters
{
    /// <summary>
    /// Sent when the booster counts or the selection change.
    /// </summary>
    public struct BoostersUpdated
    {
    }
}
