/*
 * Contract for a data store read with Get<TType> and updated with Change<TType, TValue>.
 */
namespace Assets.Scripts.Core.Interfaces
{
    public interface IData
    {
        void Initialize();

        TType Get<TType>();
        void Change<TType, TValue>(TValue value);
    }
}
