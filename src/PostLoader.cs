/*
 * Frees unused assets, then tells Loading that the loading scene is up.
 */
using UnityEngine;

public class PostLoader : MonoBehaviour
{
    void Start()
    {
        Resources.UnloadUnusedAssets();
		Loading.PostLoad();
    }
}
