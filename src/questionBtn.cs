using System;
using UnityEngine;

/// <summary>
/// The help ("?") button of a screen. Pressing it shows the explanation picture named by the
/// help key (sprite "exp_street" and so on); pressing the picture hides it again.
/// </summary>
public class questionBtn : MonoBehaviour {

	public const int SHOW_POSITION_LEFT_TOP = 0;
	public const int SHOW_POSITION_RIGHT_TOP = 1;
	public const int SHOW_POSITION_RIGHT_MIDDLE = 2;
	public const int SHOW_POSITION_CENTER_TOP = 3;
	public const int SHOW_POSITION_CENTER_TOP_MIDDLE = 4;

	/// <summary>
	/// Offsets from the screen's centre, as fractions of its size, by SHOW_POSITION_ value.
	/// </summary>
	static readonly Vector2[] OFFSETS = {
		new Vector2(-0.45f, 0.42f), new Vector2(0.45f, 0.42f), new Vector2(0.45f, 0f),
		new Vector2(0f, 0.42f), new Vector2(0f, 0.3f)
	};

	static questionBtn current;

	public UIButton button;
	public UISprite explain;

	Action onOpen;
	Action onClose;

	/// <summary>
	/// Replaces the button shown before; onOpen and onClose run when the explanation opens and
	/// closes.
	/// </summary>
	public static void show(string helpKey, int position, Action onOpen, Action onClose) {
		dismiss();
		current = ((GameObject)Instantiate(Resources.Load("questionBtn"))).GetComponent<questionBtn>();
		current.GetComponent<UIAnchor>().relativeOffset = OFFSETS[position];
		current.explain.spriteName = helpKey;
		current.explain.gameObject.SetActive(false);
		current.onOpen = onOpen;
		current.onClose = onClose;
		EventDelegate.Add(current.button.onClick, current.open);
		EventDelegate.Add(current.explain.GetComponent<UIButton>().onClick, current.close);
	}

	public static void dismiss() {
		if (current != null) {
			Destroy(current.gameObject);
			current = null;
		}
	}

	void open() {
		explain.gameObject.SetActive(true);
		if (onOpen != null) {
			onOpen();
		}
	}

	void close() {
		explain.gameObject.SetActive(false);
		if (onClose != null) {
			onClose();
		}
	}
}
