/*
 * Same shape as IResContainer, but contravariant in TType through the in modifier.
 */
namespace Assets.Scripts.Core.Interfaces
{
    interface ITypeContainer<in TType>
    {
        void Add<TObject>() where TObject : TType;
        TObject Get<TObject>() where TObject : TType;
    }
}
