/*
 * Minimal service contract with only Initialize, unlike the other IService interfaces here.
 */
using Assets.Scripts.Core.Services;

namespace Assets.Scripts.NewSystem.Interfaces
{
    public interface IService
    {
        void Initialize();
    }
}
