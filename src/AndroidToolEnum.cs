/// <summary>
/// The ad types that AndroidTool keeps one callback for; the value is sent to the Android side.
/// </summary>
public enum AndroidToolEnum
{
    None
}
