/// <summary>
/// Login providers with fixed numbers; None, zero, is the default.
/// </summary>
public enum AuthProvider {
	None = 0,
	Local = 1,
	Google  = 2,
	VK = 3
}
