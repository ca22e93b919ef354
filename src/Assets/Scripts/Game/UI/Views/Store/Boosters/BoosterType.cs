/*
 * Three store booster kinds: gold enable, trap disable and armor enable.
 */
namespace Assets.Scripts.Game.UI.Views.Store.Boosters
{
    public enum BoosterType
    {
        GOLD_ENABLE,
        TRAP_DISABLE,
        ARMOR_ENABLE
    }
}
