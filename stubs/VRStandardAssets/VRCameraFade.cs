// Stand-in for the VR samples' VRCameraFade (not the real asset): fades FadeImage's alpha over the given time,
// frame by frame, then raises OnFadeComplete once.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace VRStandardAssets.Utils
{
    public class VRCameraFade : MonoBehaviour
    {
        /// <summary>
        /// Raised once when a fade completes. Its subscribers are dropped before they are called, so each
        /// handler runs for one fade, and one added during the call waits for the next fade.
        /// </summary>
        public event Action OnFadeComplete;

        public Image defaultImage;
        public Image FadeImage;
        public float fadeDuration = 2f;

        IEnumerator m_fade;

        public void FadeOut(bool fadeAudio) => FadeOut(fadeDuration, fadeAudio);

        public void FadeOut(float duration, bool fadeAudio = false) => Fade(0f, 1f, duration);

        public void FadeIn(float duration, bool fadeAudio) => Fade(1f, 0f, duration);

        // A new fade replaces a running one; the running one's subscribers wait for the new one.
        void Fade(float from, float to, float duration)
        {
            if (m_fade != null)
            {
                StopCoroutine(m_fade);
            }
            m_fade = FadeRoutine(from, to, duration);
            StartCoroutine(m_fade);
        }

        IEnumerator FadeRoutine(float from, float to, float duration)
        {
            float t = 0f;
            do
            {
                SetAlpha(Mathf.Lerp(from, to, duration > 0f ? t / duration : 1f));
                yield return null;
                t += Time.deltaTime;
            } while (t < duration);
            SetAlpha(to);
            m_fade = null;
            Action handlers = OnFadeComplete;
            OnFadeComplete = null;
            if (handlers != null)
            {
                handlers();
            }
        }

        void SetAlpha(float alpha)
        {
            if (FadeImage)
            {
                Color color = FadeImage.color;
                color.a = alpha;
                FadeImage.color = color;
            }
        }
    }
}
