/// <summary>
/// Holds the setup program's version string as a compile-time constant.
/// </summary>
public static class BuildInfo
{
    public const string Version = "1.0.2";
}
