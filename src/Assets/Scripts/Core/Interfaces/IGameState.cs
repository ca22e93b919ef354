/*
 * Game state contract: Initialize and Deinitialize, plus Enter with arguments and Exit.
 */
namespace Assets.Scripts.Core.Interfaces
{
    public interface IGameState
    {
        void Initialize();
        void Deinitialize();
        void Enter(params object[] args);
        void Exit();
    }
}
