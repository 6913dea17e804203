/// <summary>
/// One static class holding a single public string constant.
/// </summary>
public static class SyrinoGlobalConstants {
    public const string SyrinoMainMenu = "SyrinoTools";
}
