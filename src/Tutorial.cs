/*
 * Runs a first-launch tutorial as a fixed sequence of panels and localized notifications,
 * advancing one step on any key or mouse press. Each step closes the previous notification, opens
 * the next one and moves the state forward. At Close the tutorial hides itself and stores
 * completion in PlayerPrefs, so Start skips it on later launches.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour {
	public enum State
	{
		Start,
		SelectScene,
		ChangeZoom,
		Share,
		Complete,
		Close,
	}
	public State state = State.Start;
	public GameObject startPanel;
	public GameObject selectScenePanel;
	public GameObject changeZoomPanel;
	public GameObject sharePanel;
	public GameObject completePanel;

	public bool Complete
	{
		get { return PlayerPrefs.GetInt("TutorialCompleted", 0) == 1; } 
		set { PlayerPrefs.SetInt("TutorialCompleted", value ? 1 : 0); }
	}
	public void NextState()
	{
		// The panels follow the state before it advances, so the first call, at Start, shows
		// startPanel together with the first notification.
		startPanel      .SetActive(state == State.Start);
		selectScenePanel.SetActive(state == State.SelectScene);
		changeZoomPanel .SetActive(state == State.ChangeZoom);
		completePanel   .SetActive(state == State.Complete);
		sharePanel      .SetActive(state == State.Share);
		if (notification != null)
			notification.Close();

		switch (state)
		{
			case State.Start:
				notification = UINotification.ShowNotification(null, XLocalization.Get("Tut1"), 0, false, null, UINotificationParameters.MiddleSmall);
				state = State.SelectScene;
				break;
			case State.SelectScene:
				notification = UINotification.ShowNotification(null, XLocalization.Get("Tut4"), 0, false, null, UINotificationParameters.TopSmall);
				state = State.ChangeZoom;
				break;
			case State.ChangeZoom:
				notification = UINotification.ShowNotification(null, XLocalization.Get("Tut6"), 0, false, null, UINotificationParameters.TopSmall);
				state = State.Share;
				break;
			case State.Share:
				notification = UINotification.ShowNotification(null, XLocalization.Get("Tut7"), 0, false, null, UINotificationParameters.TopSmall);
				state = State.Complete;
				break;
			case State.Complete:
				notification = UINotification.ShowNotification(null, XLocalization.Get("Tut9"), 0, false, null, UINotificationParameters.MiddleSmall);
				state = State.Close;
				break;
			case State.Close:
				gameObject.SetActive(false);
				Complete = true;
				break;
		}
	}
	// Use this for initialization
	void Start ()
	{
		// Hiding the object also stops Update, so a completed tutorial never advances.
		gameObject.SetActive(!Complete);
		if (Complete )
			return;
		NextState();
	}

	UINotification notification = null;
	PrilaVo.PrilaVoAnimator.SceneObject tutObj = null;
	// Update is called once per frame
	void Update () {
		if (Input.anyKeyDown)
		{
			NextState();
		}
		
	}
}
