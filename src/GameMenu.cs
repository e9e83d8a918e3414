/*
 * Shows the menu panel on OnMenu; Awake publishes the instance as Instance.
 */
using UnityEngine;

public class GameMenu : MonoBehaviour {

	public static GameMenu Instance;

	public GameObject panel;

	void Awake()
	{
		Instance = this;
	}

	public void OnMenu()
	{
		panel.SetActive (true);
	}
}
