/*
 * View model contract with Initialize and a teardown method named Deitinialize.
 */
namespace Assets.Scripts.Core.Interfaces
{
    public interface IViewModel
    {
        void Initialize();
        void Deitinialize();
    }
}
