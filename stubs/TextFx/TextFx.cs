// Stand-in for TextFx (text animation on TextMesh Pro): holds whether an animation is playing; the letters'
// animation itself is not drawn.
using System;
using TMPro;

namespace TextFx
{
    public interface TextFxAnimationInterface
    {
    }

    [Serializable]
    public class TextFxAnimationManager
    {
        private bool _disabled;
        private bool _playing;
        private int _animationIndex;
        private float _delay;

        /// <summary>Starts animation number animationIndex after delay seconds, unless animations were forced off.</summary>
        public void PlayAnimation(float delay = 0f, int animationIndex = 0)
        {
            if (_disabled)
            {
                return;
            }
            _playing = true;
            _delay = delay;
            _animationIndex = animationIndex;
        }

        /// <summary>Stops the animation and puts the letters back at rest.</summary>
        public void ResetAnimation()
        {
            _playing = false;
        }

        internal void SetDisabled(bool disabled)
        {
            _disabled = disabled;
            if (disabled)
            {
                _playing = false;
            }
        }
    }

    public class TextFxTextMeshProUGUI : TextMeshProUGUI, TextFxAnimationInterface
    {
        private TextFxAnimationManager _animationManager = new TextFxAnimationManager();

        public TextFxAnimationManager AnimationManager
        {
            get { return _animationManager; }
        }

        /// <summary>With true, animations no longer play on this text (the text shows at rest).</summary>
        public void ForceAnimationDisable(bool disable)
        {
            _animationManager.SetDisabled(disable);
        }
    }
}
