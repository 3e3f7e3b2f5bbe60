using UnityEngine;

/// <summary>
/// Load the loading level
/// </summary>
public class LoadMenu : MonoBehaviour
{
    /// <summary>
    /// The startup scene passes straight to the loader, which fades and opens the main menu.
    /// </summary>
    void Start()
    {
        Loading.LoadLevel(GameSettings.LevelMainMenu);
    }
}
