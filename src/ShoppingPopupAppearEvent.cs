/// <summary>
/// Two empty classes with no members; only their types tell them apart.
/// </summary>
public class ShoppingPopupAppearedEvent
{
}

public class ShoppingPopupRemovedEvent
{
}
