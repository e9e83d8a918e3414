/*
 * Loads every sprite under a Resources folder at Start and exposes them, through the Instance set
 * in Awake, by index and with cyclic stepping.
 */
using UnityEngine;

namespace PrilaVo.PrilaVoAnimator
{
    public class Backgrounds : MonoBehaviour
    {
        private const string path = "Animator/Backgrounds";
        public static Backgrounds Instance;
        public Sprite[] images;

        void Awake()
        {
            Instance = this;
        }

        // Use this for initialization
        void Start()
        {
            LoadAll();
        }

        public void LoadAll()
        {
            images = Resources.LoadAll<Sprite>(path);
        }

        public Sprite GetCurrentBackGround(int current)
        {
            return images[current];
        }

        /// <summary>
        /// Advances the caller's index and wraps to 0 past the last sprite. With 3 images, 1
        /// becomes 2 and 2 becomes 0.
        /// </summary>
        public Sprite GetNextBackground(ref int current)
        {
            if (current > images.Length - 2)
                current = 0;
            else
                current += 1;

            return images[current];
        }

    }
}
