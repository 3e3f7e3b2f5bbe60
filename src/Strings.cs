/// <summary>
/// Holds fixed English messages for the user as compile-time constants: network failures, an
/// unavailable store, more-apps or leaderboard screen, and sign-in problems with Google Play or
/// Game Center. Because they are const, their text is copied into callers, so callers in other
/// assemblies keep the old text until they are rebuilt.
/// </summary>
public class Strings {
	public const string NO_INTERNET_CONNECTION = "No internet connection is available, Please check your internet connection";
	public const string NO_INTERNET_CONNECTION_ENTRY = "Check internet connection";
	public const string FAILED_TO_RETRIEVE_DATA = "Failed to retrieve data";
	public const string TRY_AGAIN_LATER = "Try again later";
	public const string STORE_UNAVAILABLE = "Store unavailable";
	public const string MOREAPPS_UNAVAILABLE = "MoreApps unavailable";
	public const string LEADERBOARD_UNAVAILABLE = "Leaderboard unavailable";
	public const string SIGNIN_FAILED = "Failed to sign in";
	public const string GP_NOT_SIGNIN = "Not signed in to Google Play";
	public const string GC_NOT_LOGGED = "Not logged in to GameCenter";
	public const string GC_LOGIN_FIRST = "Login to Game Center first";
	public const string GP_LOGIN_FIRST = "Sign in to Google Play first";
}
