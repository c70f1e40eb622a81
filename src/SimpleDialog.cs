using UnityEngine;

/// <summary>
/// A message with an OK button (Inform) or OK and cancel buttons (Question). Pressing a button
/// closes the dialog and then runs that button's callback, which may open the next dialog.
/// </summary>
public class SimpleDialog : MonoBehaviour {

	public enum DialogType {
		Inform, Question
	}

	public delegate void DialogDelegate();

	public UILabel message;
	public UIButton okButton;
	public UIButton cancelButton;

	DialogDelegate onOK;
	DialogDelegate onCancel;

	/// <summary>
	/// The plain dialogs kept in Resources as SimpleDialog/Inform and SimpleDialog/Question.
	/// </summary>
	public static GameObject showDialog(DialogType type, string text, DialogDelegate ok = null, DialogDelegate cancel = null) {
		return showDialog((GameObject)Resources.Load("SimpleDialog/" + type), text, ok, cancel);
	}

	/// <summary>
	/// okText and cancelText replace the buttons' captions when given.
	/// </summary>
	public static GameObject showDialog(GameObject prefab, string text, DialogDelegate ok = null, DialogDelegate cancel = null, string okText = null, string cancelText = null) {
		GameObject go = (GameObject)Instantiate(prefab);
		go.SetActive(true);
		SimpleDialog dialog = go.GetComponent<SimpleDialog>();
		dialog.message.text = text;
		dialog.onOK = ok;
		dialog.onCancel = cancel;
		setButton(dialog.okButton, okText, dialog.onClickOK);
		setButton(dialog.cancelButton, cancelText, dialog.onClickCancel);
		return go;
	}

	static void setButton(UIButton button, string caption, EventDelegate.Callback onClick) {
		if (button == null) {
			return;
		}
		EventDelegate.Add(button.onClick, onClick);
		if (caption != null) {
			button.GetComponentInChildren<UILabel>().text = caption;
		}
	}

	public void onClickOK() {
		close();
		if (onOK != null) {
			onOK();
		}
	}

	public void onClickCancel() {
		close();
		if (onCancel != null) {
			onCancel();
		}
	}

	public void close() {
		Destroy(gameObject);
	}
}
