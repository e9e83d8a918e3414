using UnityEngine;
using UnityEngine.UI;

namespace PrilaVo.PrilaVoAnimator
{
	/// <summary>
	/// Object placed on a scene frame
	/// </summary>
	public class SceneObject : MonoBehaviour
	{
		public enum ItemType
		{
			CHARACTER,
			ITEM,
			ANIMAL
		}

		public Image image;
		public bool isBough
		{
			get
			{
				// The purchase flag is keyed by item type, not by object, so buying one object
				// marks every object of the same type as bought. It is stored as 1 or 0, and a
				// missing key reads as not bought.
				int val = PlayerPrefs.GetInt("ShopItemsBough_" + type.ToString(), 0);
				return val == 1; 
			}
			set
			{
				PlayerPrefs.SetInt("ShopItemsBough_" + type.ToString(), value ? 1 : 0);
			}
		}
		public FrameManager parentFrame;
		public GameObject editUI;
		private Vector3 startPosition;
		public RectTransform content;
		public bool paid;
		public ItemType type;

		#region MonoBehaviour functions

		/// <summary>
		/// Awake this instance.
		/// </summary>
		private void Awake()
		{
		}

		/// <summary>
		/// Start this instance.
		/// </summary>
		protected virtual void Start()
		{
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		protected virtual void Update()
		{

			// The edit controls are re-evaluated every frame, so they show only while this object
			// is its frame's selected object.
			editUI.SetActive(IsSelected);
		}

		#endregion
		

		/// <summary>
		/// Gets a value indicating whether this instance is selected.
		/// </summary>
		/// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
		public bool IsSelected
		{
			get
			{
				return (parentFrame.selectedObject == this);
			}
		}

        public void Flip()
        {
            var localScale = content.localScale;
            // Negating x mirrors the content horizontally, and a second flip restores it.
            localScale.x *= -1;
            content.localScale = localScale;
        }
		public void Drag()
		{
			this.transform.position = Input.mousePosition;
		}
		public void Select()
		{
			parentFrame.selectedObject = this;
		}
		public void ChangeSortingOrder(bool forward)
		{
			int index = this.transform.GetSiblingIndex();
			// Forward always moves up one place, while backward moves down one only above index 0,
			// so the first sibling stays first.
			int argument = forward ? 1 : index > 0 ? -1 : 0;
			this.transform.SetSiblingIndex(index + argument); 
		}
		public void Delete()
		{
			// The object is removed only after confirmation, and cancelling does nothing.
			DialogWindow.Show(XLocalization.Get("Are you sure?"), ()=>{
				parentFrame.RemoveObject(this);
			}, null); 
		}
	}
}
