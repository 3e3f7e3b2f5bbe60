using UnityEngine;

/// <summary>
/// Full-screen fade to and from black, drawn in OnGUI. Runs on unscaled time, so it also fades
/// while a menu has stopped the game.
/// </summary>
public class CameraFade : MonoBehaviour
{
	public static CameraFade instance;

	public Texture2D FadeTexture;

	/// <summary>
	/// 0 is clear, 1 is black.
	/// </summary>
	private FadeController fade = new FadeController(0f);

	void Awake() {
		instance = this;
	}

	void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}

	/// <summary>
	/// From the current alpha to black.
	/// </summary>
	public void FadeOut(float Seconds) {
		fade.SetDestinationValue(1f, Seconds, true);
	}

	/// <summary>
	/// From black to clear.
	/// </summary>
	public void FadeIn(float Seconds) {
		fade = new FadeController(1f);
		fade.SetDestinationValue(0f, Seconds, true);
	}

	void Update() {
		fade.Update(Time.unscaledDeltaTime);
	}

	void OnGUI() {
		if (fade.CurrentValue <= 0f) {
			return;
		}
		Color oldColor = GUI.color;
		GUI.color = new Color(1f, 1f, 1f, fade.CurrentValue);
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), FadeTexture);
		GUI.color = oldColor;
	}
}
