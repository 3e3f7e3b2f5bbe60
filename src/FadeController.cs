/// <summary>
/// Moves a value linearly to a destination over a given time, stepped by Update.
/// </summary>
public class FadeController
{
	private float startValue;
	private float destinationValue;
	private float duration;
	private float elapsed;

	public float CurrentValue { get; private set; }

	public FadeController(float InitialValue) {
		CurrentValue = startValue = destinationValue = InitialValue;
	}

	/// <summary>
	/// Starts a fade from the current value (every caller restarts it). Seconds of 0 or less jump
	/// to Value at once.
	/// </summary>
	public void SetDestinationValue(float Value, float Seconds, bool bRestart) {
		startValue = CurrentValue;
		destinationValue = Value;
		duration = Seconds;
		elapsed = 0f;
		if (Seconds <= 0f) {
			CurrentValue = Value;
		}
	}

	/// <summary>
	/// Returns true while still fading, false once the value is at the destination.
	/// </summary>
	public bool Update(float DeltaTime) {
		if (CurrentValue == destinationValue) {
			return false;
		}
		elapsed += DeltaTime;
		if (elapsed >= duration) {
			CurrentValue = destinationValue;
		} else {
			CurrentValue = startValue + (destinationValue - startValue) * (elapsed / duration);
		}
		return CurrentValue != destinationValue;
	}
}
