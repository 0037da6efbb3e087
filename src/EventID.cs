/// <summary>
/// Ids for EventDispatcher's listeners and posts; None is the default value 0.
/// </summary>
public enum EventID
{
    None = 0,
    NeedGuide,
    GuideDone,
}
