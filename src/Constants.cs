/// <summary>
/// Shared enemy raycast layer value and enemy tag string.
/// </summary>
public static class Constants
{
	public static int LAYER_ENEMY_RAYCAST = 1024;
	public static string TAG_ENEMY = "Enemy";
}
