// Stand-in for DragonBones' UnityArmatureComponent: draws nothing, keeps the animation it is told to play and its speed.
using System;
using UnityEngine;

namespace DragonBones
{
    public class UnityArmatureComponent : MonoBehaviour
    {
        // Serializable, so that the engine never leaves it null (AddComponent, Instantiate).
        public Animation animation = new Animation();
    }

    [Serializable]
    public class Animation
    {
        // Playback speed: 1 is normal.
        public float timeScale = 1f;

        // The animation last told to play ("" before any).
        public string lastAnimationName = "";

        // Plays the named animation, blending in over fadeInTime seconds (nothing is drawn here).
        public void FadeIn(string animationName, float fadeInTime)
        {
            lastAnimationName = animationName;
        }
    }
}
