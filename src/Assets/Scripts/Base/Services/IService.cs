/*
 * Service contract with paired Initialize and Deinitialize calls.
 */
namespace Assets.Scripts.Base.Services
{
    public interface IService
    {
        void Initialize();
        void Deinitialize();
    }
}
