/*
 * Twelve selectable languages, with China and EasyChina as separate entries; Russian is first, so
 * it is the zero default.
 */
namespace Assets.Scripts.Base.Services.Localization
{
    public enum Language
    {
        Russian,
        English,
        Germany,
        Espaniol,
        France,
        Italiano,
        Portugues,
        Nederlands,
        China,
        EasyChina,
        Japan,
        Korean
    }
}
