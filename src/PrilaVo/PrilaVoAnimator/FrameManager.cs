/*
 * A comic page that holds its scene objects and the current selection. Its purchase flags and save
 * counter are persisted in PlayerPrefs. Save and Share clear the selection, then capture this
 * page's RectTransform through the scene's ImageSaver. AddObject and RemoveObject keep
 * sceneObjects in step with the page's child objects.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

namespace PrilaVo.PrilaVoAnimator
{
    public class FrameManager : MonoBehaviour
    {
        public static FrameManager Instance;
    
        public List<SceneObject> sceneObjects;

        public SceneObject selectedObject;

        public bool paid;

        /// <summary>
        /// Stored as an int that reads true only when it is exactly 1. A missing key defaults to 0,
        /// which reads false.
        /// </summary>
        public bool isBough
        {
            get
            { 
                var count = PlayerPrefs.GetInt("ShopItemsBough_PAGE", 0);
                return count == 1;
            }
            set
            {
                PlayerPrefs.SetInt("ShopItemsBough_PAGE", value ? 1 : 0);
            }
        }

        public static bool UnlimitedSaving
        {
            get
            {
                var count = PlayerPrefs.GetInt("ShopItemsBough_UNLIMITED", 0);
                return count == 1;
            }
            set
            {
                PlayerPrefs.SetInt("ShopItemsBough_UNLIMITED", value ? 1 : 0);
            }
        }

        /// <summary>
        /// The setter flushes PlayerPrefs at once. saveCount++ reads the stored value, adds one and
        /// writes it back.
        /// </summary>
        public int saveCount
        {
            get
            {
                return PlayerPrefs.GetInt("SavedCount", 0);
            }
            set
            {
                PlayerPrefs.SetInt("SavedCount", value);
                PlayerPrefs.Save();
            }
        }

        #region UNITY CALLBACKS
        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
    
        }

        void Update()
        {
        }
        #endregion

        #region Public methods
        private void Reset()
        {
            selectedObject = null;
        }

        /// <summary>
        /// The selection is cleared before capture. The capture runs later in a coroutine, so the
        /// count rises before the file is written.
        /// </summary>
        public void Save()
        {
            Reset();
            
            FindObjectOfType<ImageSaver>().Save(GetComponent<RectTransform>(), false);
            saveCount++;
        }

        public void Share()
        {
            Reset();
            // The login request is not awaited. The capture starts right away, and ShareFacebook
            // checks the login state only after the upload.
            if (!FB.IsLoggedIn)
                FB.LogInWithPublishPermissions(null);
            FindObjectOfType<ImageSaver>().Save(GetComponent<RectTransform>(), true);
            saveCount++;

        }

        /// <summary>
        /// Clones the given prefab under this page, resets its scale and centres it by anchored
        /// position, records it and makes it the selected object.
        /// </summary>
        public SceneObject AddObject(SceneObject info)
        {
            SceneObject so = Instantiate(info);
            so.parentFrame = this;
            so.transform.SetParent(this.transform);
            so.transform.localScale = Vector3.one;
            so.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

            sceneObjects.Add(so);
            selectedObject = so;
            return so;
        }

        /// <summary>
        /// Destroys the object's GameObject even if it was not in sceneObjects.
        /// </summary>
        public void RemoveObject(SceneObject sceneObject)
        {
            sceneObjects.Remove(sceneObject);
            Destroy(sceneObject.gameObject);
        }
        #endregion
    }
}
