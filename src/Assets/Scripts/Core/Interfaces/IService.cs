/*
 * Service contract with paired Initialize and Deinitialize calls.
 */
namespace Assets.Scripts.Core.Interfaces
{
    public interface IService
    {
        void Initialize();
        void Deinitialize();
    }
}
