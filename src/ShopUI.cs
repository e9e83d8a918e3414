/*
 * Shows the shop panel on Show; Awake publishes the instance as Instance.
 */
using UnityEngine;

public class ShopUI : MonoBehaviour {

	public static ShopUI Instance;

	public GameObject panel;

	void Awake()
	{
		Instance = this;
	}

	public void Show()
	{
		panel.SetActive (true);
	}
}
