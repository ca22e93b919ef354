/*
 * Contract for objects whose fixed-step logic runs when FixedUpdateInvoke is called.
 */
namespace Assets.Scripts.NewSystem.Interfaces
{
    public interface IFixedUpdatable
    {
        void FixedUpdateInvoke();
    }
}
