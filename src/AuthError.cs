/// <summary>
/// Authorization failure reasons; Unknown, zero, is the default value.
/// </summary>
public enum AuthError {
	Unknown = 0,
	AlreadyAuthorized = 1,
	NotFound = 2,
	ProviderError = 3,
	InvalidAuthData = 4,
	UnknownProvider = 5
}
