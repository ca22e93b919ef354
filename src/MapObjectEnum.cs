/// <summary>
/// Nine map object kinds, from House to Door, numbered in this order.
/// </summary>
public enum MapObjectEnum {
    House,
    Fontain,
    Besedka,
    Storage,
    Totem,
    Leaf,
    Stick,
    Vyun,
    Door,
}
