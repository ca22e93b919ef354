/*
 * Internal generic container that adds and gets objects by subtype of TType.
 */
namespace Assets.Scripts.Core.Interfaces
{
    interface IResContainer<TType>
    {
        void Add<TObject>() where TObject : TType;
        TObject Get<TObject>() where TObject : TType;
    }
}
