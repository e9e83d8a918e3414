/*
 * Holds the currently shown set of SceneObject prefabs, loaded from one of three Resources folders
 * chosen by CollectionType. The per-type Load wrappers and Start, which loads items by default,
 * all go through Load. Load replaces the list and then notifies OnObjectsChanged listeners.
 * Instance is set in Awake for global access.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace PrilaVo.PrilaVoAnimator
{
    public class ObjectsManager : MonoBehaviour
    {
        public delegate void ObjectsChangedHandler();
        /// <summary>
        /// A public delegate field, so a subscriber using = rather than += replaces every other
        /// listener.
        /// </summary>
        public ObjectsChangedHandler OnObjectsChanged;
        public enum CollectionType { CHARACTERS = 0, ITEMS = 1, ANIMALS = 2}
        private const string CHARACTERS_PATH = "Animator/Characters";
        private const string ITEMS_PATH = "Animator/Items";
        private const string ANIMALS_PATH = "Animator/Animals";
        public static ObjectsManager Instance;
        public List<SceneObject> objects = new List<SceneObject>();
        public CollectionType currentCollectionType;

        #region UNITY CALLBACKS
        void Awake()
        {
            Instance = this;
        }

        // Use this for initialization
        void Start()
        {
            LoadItems();
        }
        #endregion
        #region PUBLIC METHODS
        public void LoadCharacters()
        {
            Load(CollectionType.CHARACTERS);
        }

        public void LoadItems() {
            Load(CollectionType.ITEMS);
        }

        public void LoadAnimals()
        {
            Load(CollectionType.ANIMALS);
        }

        /// <summary>
        /// Clears the list before refilling it and raises OnObjectsChanged only after the new
        /// objects are in place, so listeners see the complete set.
        /// </summary>
        public void Load(CollectionType type)
        {
            currentCollectionType = type;
            string path = GetPath(currentCollectionType);
            objects.Clear();
            objects.AddRange(Resources.LoadAll<SceneObject>(path));
            if (OnObjectsChanged != null)
                OnObjectsChanged();

        }

        /// <summary>
        /// Maps each enum value to its folder. Any value outside the three cases yields an empty
        /// path.
        /// </summary>
        private string GetPath(CollectionType type)
        {
            string path = string.Empty;
            switch (type)
            {
                case CollectionType.CHARACTERS:
                    path = CHARACTERS_PATH;
                    break;
                case CollectionType.ITEMS:
                    path = ITEMS_PATH;
                    break;
                case CollectionType.ANIMALS:
                    path = ANIMALS_PATH;
                    break;
            }
            return path;
        }
        #endregion
    }
}
