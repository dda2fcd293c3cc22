/// <summary>
/// Empty class with no members; its type alone is all it carries.
/// </summary>
public class ReviveTimeoutEvent
{
}
