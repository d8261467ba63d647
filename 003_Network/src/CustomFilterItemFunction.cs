/// <summary>
/// Item filter predicate that takes one ClientItemData and returns a bool.
/// </summary>
internal delegate bool CustomFilterItemFunction(ClientItemData item);
