/*
 * Button for one page prefab in the page picker. It shows a lock over pages that are paid and not
 * bought, and tints itself by whether PageSelector has its page selected. A click either selects
 * the page or, for a locked page, opens the shop.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace PrilaVo.PrilaVoAnimator
{
    public class PageButton : MonoBehaviour, IPointerClickHandler
    {
        private FrameManager page;

        public Image img;
        public Image lockedImage;

        Color selectColor = Color.green;
        Color deselectColor = Color.white;

        bool IsSelected
        {
            get
            {
                return PageSelector.Instance.IsSelected(page);
            }
        }

        public void Setup(FrameManager page)
        {
            this.page = page;
            img.sprite = page.GetComponent<Image>().sprite;

            UpdateButtonInfo();
        }

        public void UpdateButtonInfo()
        {

            // The lock shows only when the page is paid and the purchase flag is not set. Selected
            // buttons turn green and the others white.
            lockedImage.gameObject.SetActive(page.paid && !(page.isBough));
            img.color = IsSelected ? selectColor : deselectColor;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // A locked page never becomes selected. If the shop is disabled, the click does
            // nothing.
            if (page.paid && !(page.isBough))
            {
                if (Shop.Instance.useShop)
                    ShopUI.Instance.Show();
            }
            else
                PageSelector.Instance.SelectPage(page);
        }
    }
}
