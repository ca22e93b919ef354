/*
 * Enemy states IDLE, Action, Pause and Dead; IDLE is the zero default.
 */
namespace Assets.Scripts.GameV2.Objects.Enemy
{
    public enum EnemyState
    {
        IDLE,
        Action,
        Pause,
        Dead
    }
}
