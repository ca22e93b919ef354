/// <summary>
/// Factory contract returning a dialog of any requested type T.
/// </summary>
public interface IDialogsFactory
{
    T GetDialog<T>();
}
