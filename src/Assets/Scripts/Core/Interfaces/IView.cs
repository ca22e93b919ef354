/*
 * View contract: show, hide, initialize, bind, unbind, and return an int from GetSiblishingIndex.
 */
namespace Assets.Scripts.Core.Interfaces
{
    public interface IView
    {
        void Show();
        void Hide();
        void Initialize();
        void Bindings();
        void Unbinding();
        int GetSiblishingIndex();
    }
}
