/*
 * Lists page prefabs from Resources with one PageButton each and keeps a live clone of the
 * selected prefab in pagesContainer as activePage. Setup syncs the buttons and selects the first
 * page if none is selected. Each selection refreshes every button and, through Apply, replaces
 * activePage with a fresh clone of the chosen prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace PrilaVo.PrilaVoAnimator
{
    public class PageSelector : MonoBehaviour
    {
        public static PageSelector Instance;

        public RectTransform buttonsContainer;
        public PageButton buttonPrefab;

        public List<FrameManager> pages = new List<FrameManager>();
        public List<PageButton> buttons = new List<PageButton>();

        private FrameManager selectedPage;

        public FrameManager activePage;

        public RectTransform pagesContainer;

        void Awake()
        {
            Instance = this;
        }

        // Use this for initialization
        void Start()
        {
   
        }

        public bool IsSelected(FrameManager page)
        {
            return page == selectedPage;
        }

        /// <summary>
        /// Reuses existing buttons for the first pages and creates new ones for the rest. It then
        /// trims the surplus: with 3 buttons and 2 pages, buttons[2] is destroyed and
        /// RemoveRange(2, 1) drops it. Selecting pages[0] requires at least one page.
        /// </summary>
        public void Setup()
        {
            pages.Clear();
            pages.AddRange(Resources.LoadAll<FrameManager>("Animator/Pages"));
            for (int i = 0; i < pages.Count; i++)
            {
                if (i < buttons.Count)
                    buttons[i].Setup(pages[i]);
                else                
                {
                    PageButton button = Instantiate<PageButton>(buttonPrefab);
                    button.transform.SetParent(buttonsContainer);
                    button.transform.localScale = Vector3.one;
                    button.Setup(pages[i]);
                    buttons.Add(button);
                }
            }

            if (!selectedPage)
                SelectPage(pages[0]);

            if (buttons.Count > pages.Count)
            {
                for (int i = pages.Count; i < buttons.Count; i++)
                    Destroy(buttons[i].gameObject);
                buttons.RemoveRange(pages.Count, buttons.Count - pages.Count);
            }
        }
        public void SelectPage(int page)
        {
            SelectPage(pages[page]);
        }

        /// <summary>
        /// Every button is refreshed, because the previously selected one must lose its highlight.
        /// </summary>
        public void SelectPage(FrameManager page)
        {
            selectedPage = page;
            foreach (var b in buttons)
            {
                b.UpdateButtonInfo();
            }
            Apply();
        }

        public void Close()
        {

            gameObject.SetActive(false);

            // A page is created on close only when none is active, so an existing page and its
            // contents are kept.
            if (!activePage)
                CreateNewPage();
        }

        /// <summary>
        /// Requires selectedPage to be set, since the new page is a clone of that prefab.
        /// </summary>
        public void CreateNewPage()
        {
            FrameManager p = Instantiate(selectedPage);
            p.transform.SetParent(pagesContainer);
            p.transform.localScale = Vector3.one;
            p.transform.localPosition = Vector2.zero;

            activePage = p;
        }

        /// <summary>
        /// Destroys the current page with everything placed on it and starts over from the selected
        /// prefab.
        /// </summary>
        public void Apply()
        {
            if (activePage)
                Destroy(activePage.gameObject);

            CreateNewPage();
        }
    }
}
