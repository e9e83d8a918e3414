/*
 * Scene object whose displayed text mirrors an input field. Its Unity callbacks only defer to
 * SceneObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PrilaVo.PrilaVoAnimator
{
    public class DialogCloud : SceneObject
    {
        public InputField inputField;
        public Text showTextField;

        private string startText;
        private string showText;
        private float time;

        #region UNITY CALLBACKS
        protected override void Start()
        {
            base.Start();

        }

        protected override void Update()
        {
            base.Update();
        }
        #endregion

        #region EVENTS CALLBACKS
        /// <summary>
        /// Ignores its argument and copies inputField.text directly, so both fields must be
        /// assigned.
        /// </summary>
        public void ChangeText(string text)
        {
            showTextField.text = inputField.text;
        }
        #endregion
    }
}
