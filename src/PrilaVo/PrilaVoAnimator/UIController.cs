/*
 * Drives the animator's editing screen. It rebuilds the scene-object button list, and handles the
 * zoom, category, menu, share and save buttons, with ads and dialogs around them. Awake publishes
 * the singleton and subscribes to ObjectsManager, so ObjectsManager.Instance must exist by then.
 * Start hooks the ImageSaver's SaveComplete so the edit panel reappears after saving, and
 * OnDestroy unhooks it.
 */
using UnityEngine;
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine.UI;
using UI = UnityEngine.UI;
using PrilaVo.Communication;
using System.Linq;
using Facebook.Unity;

namespace PrilaVo.PrilaVoAnimator
{
	public class UIController : MonoBehaviour
	{
		#region constant data
		public RectTransform mainWindow;
		public RectTransform sceneButtonsContainer;
		public RectTransform objectButtonsContainer;
		public SceneObjectButton objectButtonPrefab;
		public Button playButton;
		public Sprite playSprite;
		public Sprite stopSprite;
		public Text sceneDurationText;
		public Text zoomText;
		private float zoomModifier = 1f;
		public float maxZoomModifier;
		public GameObject zoomInputBlock;


		public GameObject playPanel;
		public GameObject editPanel;

		public RectTransform editWindow;
		public PageSelector pageSelector;
		#endregion
		#region variables
		private Vector3 startPlayWindowSize;
		private Vector2 startAnchorMax;
		private Vector2 startAnchorMin;

		#endregion
		#region singleton controller
		public static UIController Instance;
		#endregion
		#region MonoBehaviour methods
		void Awake()
		{
			Instance = this;
			// Each OnObjectsChanged event rebuilds the object buttons through
			// UpdateSceneObjectsUI.
			ObjectsManager.Instance.OnObjectsChanged += UpdateSceneObjectsUI;
		}
		private void OnDestroy()
		{
			// FindObjectOfType runs again here and must find the same ImageSaver that Start
			// subscribed to, or the handler stays attached.
			FindObjectOfType<ImageSaver>().SaveComplete -= this.ShowEditPanel; 
		}
		void Start()
		{
			FindObjectOfType<ImageSaver>().SaveComplete += this.ShowEditPanel;
			zoomInputBlock.SetActive(false); 
			UpdateUI();
			if (AdsManager.Instance)
			{
				AdsManager.Instance.ShowInterstitial();
			}
		}
		void Update()
		{

		}
		#endregion
		#region UIController methods
		bool BlockUI { get { return false; } }
		public void UpdateUI()
		{
			UpdateFramesUI();
			UpdateSceneObjectsUI();
			UpdateCommonUI();
			PageSelector.Instance.Setup();
		}

		public void UpdateCommonUI()
		{
		}

		public void UpdateFramesUI()
		{
		}

		/// <summary>
		/// Updates the scene objects UI.
		/// </summary>
		public void UpdateSceneObjectsUI()
		{
			// Existing buttons are reused in child order, extra objects get new buttons and
			// leftover buttons are destroyed. For example, 3 buttons and 5 objects reuse 3 and
			// create 2, while 5 buttons and 3 objects reuse 3 and destroy 2.
			SceneObjectButton[] childs = objectButtonsContainer.GetComponentsInChildren<SceneObjectButton>();
			for (int i = 0; i < ObjectsManager.Instance.objects.Count; i++)
			{
				if (i < childs.Length)
				{
					childs[i].Setup(ObjectsManager.Instance.objects[i]);
				}
				else
				{
					SceneObjectButton objectButton = Instantiate(objectButtonPrefab);
					objectButton.transform.SetParent(objectButtonsContainer);
					// SetParent keeps the world scale by default, which can leave the new button
					// scaled by the container, so its local scale is reset.
					objectButton.transform.localScale = Vector3.one;
					
					objectButton.Setup(ObjectsManager.Instance.objects[i]);
				}
			}
			if (childs.Length > ObjectsManager.Instance.objects.Count)
			{
				for (int i = ObjectsManager.Instance.objects.Count; i < childs.Length; i++)
				{
					Destroy(childs[i].gameObject);
				}
			}
			// After a rebuild, the scroll view goes to normalized vertical position 0 (the bottom
			// in a ScrollRect) and the content offset is reset.
			objectButtonsContainer.GetComponentInParent<ScrollRect>().verticalNormalizedPosition = 0f;
			objectButtonsContainer.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;

		}

		#endregion
		#region event handlers
		public void TimeButton_OnClick()
		{
			if (BlockUI)
				return;
		}
		public void IncTimeButton_OnClick()
		{
			if (BlockUI)
				return;
		}
		public void DecTimeButton_OnClick()
		{
			if (BlockUI)
				return;
		}
		public void PageButton_OnClick()
		{
			pageSelector.gameObject.SetActive(true);
			pageSelector.Setup();
		}
		public void ZoomButton_OnClick()
		{
			zoomInputBlock.SetActive(!zoomInputBlock.activeSelf);
		}
		public void IncZoomButton_OnClick()
		{
			if (BlockUI)
				return;

			ChangeZoom(+0.5f);
		}
		public void DecZoomButton_OnClick()
		{
			if (BlockUI)
				return;
			ChangeZoom(-0.5f);
		}
		public void ChangeZoom(float val)
		{
			// Steps are 0.5 and the result is clamped to the range 0.5 to 2. From 1.0, three
			// increments reach 2.5, which is clamped to 2.0 and shown as "2.0X".
			zoomModifier += val;
			zoomModifier = Mathf.Clamp(zoomModifier, 0.5f, 2f);
			mainWindow.localScale = Vector3.one * zoomModifier;
			zoomText.text = string.Format("{0}X",zoomModifier.ToString("0.0"));

		}
		//Load Characters Button
		public void CharactersButton()
		{
			if (BlockUI)
				return;
			ObjectsManager.Instance.LoadCharacters();
		}

		//Load Item Button
		public void ItemsButton()
		{
			if (BlockUI)
				return;

			ObjectsManager.Instance.LoadItems();
		}
		//Load Animals Button
		public void AnimalsButton()
		{
			if (BlockUI)
				return;
			
			ObjectsManager.Instance.LoadAnimals();
		}
		public void ShowEditPanel()
		{
			editPanel.SetActive(true);
		}
		public void MenuButton_OnClick()
		{
			if (AdsManager.Instance)
			{
				AdsManager.Instance.ShowInterstitial();
			}
			// GameMenu.Instance.OnMenu is read when Menu is pressed, so GameMenu.Instance must
			// already exist then, not only on confirmation.
			DialogWindow.Show(XLocalization.Get("Are you sure?"), GameMenu.Instance.OnMenu, null);
		}
		public void ShareButton_OnClick()
		{
			// Only an initialized, logged-in Facebook session shares at once. Otherwise a login
			// with read permissions starts, and OnFBLoginComplete takes no action, so sharing
			// needs a later press.
			if (FB.IsInitialized && FB.IsLoggedIn)
			{
				UpdateUI();
				FrameManager.Instance.Share();
			} else
			{
				List<string> permissions = new List<string>();
				permissions.Add("public_profile");
				permissions.Add("email");
				permissions.Add("user_friends");
				FB.LogInWithReadPermissions(permissions, OnFBLoginComplete);
			}	
		}
		void OnFBLoginComplete(IResult result)
		{
			
		}
		public void SaveButton_OnClick()
		{
			// Zoom is reset, the edit panel hidden and the view scrolled to horizontal centre and
			// top before the dialog. Share (yes) or Save (no) then run on that layout, and
			// SaveComplete shows the panel again through ShowEditPanel.
			ResetZoom();
			if (AdsManager.Instance)
			{
				AdsManager.Instance.ShowInterstitial();
			}
			UpdateUI();
			editPanel.SetActive(false);
			editWindow.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0.5f;
			editWindow.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
			DialogWindow.Show(XLocalization.Get("Do you want to share with your friends?"), FrameManager.Instance.Share, FrameManager.Instance.Save);
		}
		public void ResetZoom()
		{
			zoomModifier = 1;
			mainWindow.localScale = Vector3.one * zoomModifier;
			zoomText.text = string.Format("{0}X",zoomModifier.ToString("0.0"));

		}
		#endregion
	}
}
