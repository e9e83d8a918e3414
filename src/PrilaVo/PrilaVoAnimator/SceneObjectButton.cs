/*
 * Presents one placeable scene object as a clickable list entry. Setup stores the object, copies
 * its name and sprite, and shows a lock overlay if the object is paid but not bought. A click then
 * opens the shop for such an object, or else adds it through FrameManager.
 */
using UnityEngine;
using UE = UnityEngine.Events;
using UEEvents = UnityEngine.EventSystems;
using UI = UnityEngine.UI;

namespace PrilaVo.PrilaVoAnimator
{
	/// <summary>
	/// Button with SceneObject
	/// </summary>
	public class SceneObjectButton : MonoBehaviour, UEEvents.IPointerClickHandler
	{
		SceneObject info;
		public UI.Text title;
		public UI.Image image;
		public UI.Image lockedImage;

		void UEEvents.IPointerClickHandler.OnPointerClick(UEEvents.PointerEventData eventData)
		{
			if (FrameManager.Instance == null)
			{
				return; 
			}
			if (info.paid && !info.isBough)
			{
				ShopUI.Instance.Show();

			}
			else
			FrameManager.Instance.AddObject(info);
		}
		public void Setup(SceneObject info)
		{
			this.info = info;
			title.text = info.gameObject.name;
			image.sprite = info.image.sprite;
			if (info.paid && !info.isBough)
			{
				lockedImage.gameObject.SetActive(true);
			}
			else lockedImage.gameObject.SetActive(false);

		}
	}
}
