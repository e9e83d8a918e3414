/*
 * Exposes parameterless public methods, each showing a fixed test notification with the assigned
 * icon in one of six UINotificationParameters presets, plus one that opens the shop singleton.
 */
using UnityEngine;

public class NotificationDebug : MonoBehaviour {
	public Sprite icon;

	public void TopSmall()
	{
		// Every layout method passes these same arguments and changes only the final
		// UINotificationParameters preset.
		UINotification.ShowNotification(icon, "Test notification", 0f, true, null, UINotificationParameters.TopSmall);
	}

	public void TopBig()
	{
		UINotification.ShowNotification(icon, "Test notification", 0f, true, null, UINotificationParameters.TopBig);
	}

	public void MiddleSmall()
	{
		UINotification.ShowNotification(icon, "Test notification", 0f, true, null, UINotificationParameters.MiddleSmall);
	}

	public void MiddleBig()
	{
		UINotification.ShowNotification(icon, "Test notification", 0f, true, null, UINotificationParameters.MiddleBig);
	}

	public void BottomSmall()
	{
		UINotification.ShowNotification(icon, "Test notification", 0f, true, null, UINotificationParameters.BottomSmall);
	}

	public void BottomBig()
	{
		UINotification.ShowNotification(icon, "Test notification", 0f, true, null, UINotificationParameters.BottomBig);
	}

	public void OpenShop()
	{
		ShopUI.Instance.Show();
	}
}
