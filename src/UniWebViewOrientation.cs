/// <summary>
/// Two orientation choices; Portrait, zero, is the default value.
/// </summary>
public enum UniWebViewOrientation { Portrait, LandScape }
