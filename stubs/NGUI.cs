// Stand-in for NGUI, the interface kit, which can't be had here: the members that the game and the host
// call. NGUI delivers a click or a touch to an object as the messages OnClick and OnPress.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

	public static UIEventListener Get(GameObject go)
	{
		return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
	}
}

public class UILabel : MonoBehaviour
{
	public string text;
}

public class UITexture : MonoBehaviour
{
	public Texture mainTexture;
}

public class UICamera : MonoBehaviour
{
	/// <summary>Set by the host: where the touch is, in screen pixels.</summary>
	public static Vector2 lastTouchPosition;
}
