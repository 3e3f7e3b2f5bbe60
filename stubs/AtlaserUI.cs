// Stand-in for the Atlaser UI kit (the game's NGUI-style UI): labels, sprites, grid, drag panel,
// text input and button components, with no drawing. Clicks arrive through AtlaserUICamera.Click.
using UnityEngine;

public class AtlaserUILabel : MonoBehaviour {
	// Texts longer than this are cut by ClampText.
	public int MaxLength = 16;
	public string rawText = "";
	public bool bDirty;

	[SerializeField] private string mText = "";
	private bool bHidden;

	public string text {
		get { return mText; }
		set {
			mText = value;
			rawText = value;
			bDirty = true;
		}
	}

	public bool IsHidden { get { return bHidden; } }

	public void SetHidden(bool hidden) {
		bHidden = hidden;
		bDirty = true;
	}

	// Cuts a text longer than MaxLength to MaxLength characters followed by ellipsis (rawText keeps the whole text).
	public void ClampText(string ellipsis) {
		if (mText != null && mText.Length > MaxLength) {
			mText = mText.Substring(0, MaxLength) + ellipsis;
			bDirty = true;
		}
	}
}

public class AtlaserSprite : MonoBehaviour {
	public string SpriteName;
}

// The UI camera that turns touches into clicks.
public class AtlaserUICamera : MonoBehaviour {
	public static AtlaserUICamera eventHandler;

	// While false, clicks are ignored.
	public bool CanProcessInput = true;

	void Awake() {
		eventHandler = this;
	}

	// A touch on button: sends "OnClick" to it when it is active and input is allowed; true when sent.
	public static bool Click(GameObject button) {
		if (button == null || !button.activeInHierarchy) {
			return false;
		}
		if (eventHandler != null && !eventHandler.CanProcessInput) {
			return false;
		}
		button.SendMessage("OnClick");
		return true;
	}
}

// Lays its active children out in a column, one cellHeight apart, top first.
public class AtlaserGrid : MonoBehaviour {
	public float cellHeight = 50f;

	public void Reposition() {
		int row = 0;
		for (int i = 0; i < transform.childCount; ++i) {
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf) {
				child.localPosition = new Vector3(0f, -row * cellHeight, 0f);
				row++;
			}
		}
	}
}

// A scrolling panel; nothing scrolls here, so it is always at its start.
public class AtlaserDraggablePanel : MonoBehaviour {
	public void ResetPosition() {
	}
}

// Marks an object that drags its panel.
public class AtlaserDragPanelContents : MonoBehaviour {
	public AtlaserDraggablePanel draggablePanel;
}

// A text field: Type stands for the player typing into it.
public class UIInput : MonoBehaviour {
	public string text = "";
	// Gets "OnInputChanged" when the text is typed (this object when none).
	public GameObject eventReceiver;

	public void Type(string value) {
		text = value;
		GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
		receiver.SendMessage("OnInputChanged");
	}
}

// The UI's frame time, not affected by Time.timeScale (menus set it to 0).
public static class RealTime {
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

// On click sends functionName to target (this object when none).
public class AtlaserUIButtonMessage : MonoBehaviour {
	public GameObject target;
	public string functionName;

	void OnClick() {
		if (string.IsNullOrEmpty(functionName)) {
			return;
		}
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName);
	}
}

// On click activates (state true) or deactivates target.
public class AtlaserUIButtonActivate : MonoBehaviour {
	public GameObject target;
	public bool state;

	void OnClick() {
		if (target != null) {
			target.SetActive(state);
		}
	}
}
