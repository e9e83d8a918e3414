using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Where a notification stands on the screen and how large it is.
/// </summary>
public class UINotificationParameters {

	public Vector2 position;
	public Vector2 size;

	public static readonly UINotificationParameters TopSmall = new UINotificationParameters (220, 400, 80);
	public static readonly UINotificationParameters TopBig = new UINotificationParameters (180, 700, 160);
	public static readonly UINotificationParameters MiddleSmall = new UINotificationParameters (0, 400, 80);
	public static readonly UINotificationParameters MiddleBig = new UINotificationParameters (0, 700, 160);
	public static readonly UINotificationParameters BottomSmall = new UINotificationParameters (-220, 400, 80);
	public static readonly UINotificationParameters BottomBig = new UINotificationParameters (-180, 700, 160);

	UINotificationParameters(float y, float width, float height)
	{
		position = new Vector2 (0, y);
		size = new Vector2 (width, height);
	}
}

public class UINotification : MonoBehaviour, IPointerClickHandler {

	public RectTransform panel;
	public Image icon;
	public Text text;

	private bool closeOnClick;
	private Action onClose;

	/// <summary>
	/// Shows the text in front of every open canvas. A duration above 0 closes it after that many
	/// seconds; closeOnClick closes it on a click. Without an icon the icon is hidden.
	/// </summary>
	public static UINotification ShowNotification(Sprite icon, string text, float duration, bool closeOnClick, Action onClose, UINotificationParameters layout)
	{
		var prefab = Resources.Load<UINotification>("Animator/Prefabs/Notification");
		var notification = Instantiate(prefab);
		UIManager.SetToFront (notification.GetComponent<Canvas> ());
		notification.transform.localScale = Vector3.one;
		notification.icon.sprite = icon;
		notification.icon.gameObject.SetActive (icon != null);
		notification.text.text = text;
		notification.panel.anchoredPosition = layout.position;
		notification.panel.sizeDelta = layout.size;
		notification.closeOnClick = closeOnClick;
		notification.onClose = onClose;
		if (duration > 0)
			notification.StartCoroutine (notification.CloseAfter (duration));
		return notification;
	}

	IEnumerator CloseAfter(float duration)
	{
		yield return new WaitForSeconds (duration);
		Close ();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (closeOnClick)
			Close ();
	}

	/// <summary>
	/// Removes the canvas from UIManager and calls onClose before destroying it.
	/// </summary>
	public void Close()
	{
		UIManager.Remove (GetComponent<Canvas> ());
		if (onClose != null)
			onClose ();
		Destroy (gameObject);
	}
}
