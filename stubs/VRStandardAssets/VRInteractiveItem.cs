// Stand-in for the VR samples' VRInteractiveItem (not the real asset): the gaze pointer (the host) calls
// Over, Out and Click, which raise the item's events.
using System;
using UnityEngine;

namespace VRStandardAssets.Utils
{
    public class VRInteractiveItem : MonoBehaviour
    {
        public event Action OnOver;
        public event Action OnOut;
        public event Action OnClick;

        public void Over()
        {
            if (OnOver != null)
            {
                OnOver();
            }
        }

        public void Out()
        {
            if (OnOut != null)
            {
                OnOut();
            }
        }

        public void Click()
        {
            if (OnClick != null)
            {
                OnClick();
            }
        }
    }
}
