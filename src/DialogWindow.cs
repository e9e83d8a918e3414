/*
 * Builds a two-button question dialog from a Resources prefab, brings its canvas to the front
 * through UIManager and sets its text; either button runs its optional callback and then closes
 * the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogWindow : MonoBehaviour {

	public delegate void AcceptHandler();
	public delegate void DiscardHandler();

	public Button acceptButton;
	public Button discardButton;
	public Text questionText;


	public static DialogWindow Show(string text, AcceptHandler OnAccept = null, DiscardHandler OnDiscard = null)
	{
		var prefab = Resources.Load<DialogWindow>("Animator/Prefabs/DialogWindow");
		var window = Instantiate(prefab);
		UIManager.SetToFront (window.GetComponent<Canvas> ());
		window.transform.localScale = Vector3.one;
		window.transform.SetAsLastSibling ();
		window.acceptButton.onClick.AddListener (() => {
			if (OnAccept != null) {
				OnAccept();
			}
			window.Close();
		});
		window.discardButton.onClick.AddListener (() => {
			if (OnDiscard != null) {
				OnDiscard();
			}
			window.Close();
		});
		window.questionText.text = text;
		return window;
	}

	/// <summary>
	/// Unregisters the canvas from UIManager first, while the component still exists, then destroys
	/// the whole dialog object.
	/// </summary>
	void Close()
	{
		UIManager.Remove (GetComponent<Canvas> ());
		Destroy (gameObject);
	}
}
