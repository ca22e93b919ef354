/*
 * Contract for objects whose update logic runs when UpdateInvoke is called.
 */
namespace Assets.Scripts.NewSystem.Interfaces
{
    public interface IUpdatable
    {
        void UpdateInvoke();
    }
}
