// Stand-ins for the plug-ins the game imports: Spine runtime (Spine, Spine.Unity), EasyTouch
// (HedgehogTeam.EasyTouch), EZ Camera Shake (EZCameraShake), DoozyUI and Fast Mobile Post Processing.
// Plain: nothing is animated, shaken or rendered; touches come from the host.
using System;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public float Duration = 1f;
    }

    public class SkeletonData
    {
        /// <summary>
        /// FindAnimation here returns a new one-second animation for any name, unlike the Spine
        /// runtime, which returns null when the skeleton data has no animation of that name.
        /// </summary>
        public Animation FindAnimation(string name) => new Animation();
    }

    public class Skeleton
    {
        public SkeletonData Data = new SkeletonData();
        public void SetSkin(string skinName) { }
        public void SetSlotsToSetupPose() { }
    }

    public class AnimationState
    {
        public void SetAnimation(int trackIndex, string animationName, bool loop) { }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.UI.Graphic
    {
        public Spine.Skeleton Skeleton { get; } = new Spine.Skeleton();
        public Spine.AnimationState AnimationState { get; } = new Spine.AnimationState();
    }

    public class SkeletonAnimator : MonoBehaviour
    {
        public Spine.Skeleton skeleton = new Spine.Skeleton();
    }
}

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public Vector2 position, startPosition;
    }

    public static class EasyTouch
    {
        public static event Action<Gesture> On_TouchDown, On_TouchUp;
        static Vector2 s_Start;

        // Host: phase "down" starts a touch, "move" moves it, "up" ends it; each fires its events at once.
        public static void RaiseTouch(string phase, Vector2 position)
        {
            if (phase == "down") s_Start = position;
            var g = new Gesture { position = position, startPosition = s_Start };
            (phase == "up" ? On_TouchUp : On_TouchDown)?.Invoke(g);
        }
    }
}

namespace EZCameraShake
{
    public class CameraShakeInstance
    {
        public bool DeleteOnInactive = true;
        public float ScaleMagnitude = 1, ScaleRoughness = 1;
        public Vector3 PositionInfluence, RotationInfluence;
        public void StartFadeIn(float fadeInTime) { }
        public void StartFadeOut(float fadeOutTime) { }
    }

    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;
        public Vector3 DefaultPosInfluence = new Vector3(0.15f, 0.15f, 0.15f), DefaultRotInfluence = new Vector3(1, 1, 1);
        void Awake() => Instance = this;
        /// <summary>
        /// The returned instance is not attached to the shaker, so no camera moves, unlike EZ
        /// Camera Shake, where StartShake and ShakeOnce shake the camera.
        /// </summary>
        public CameraShakeInstance StartShake(float magnitude, float roughness, float fadeInTime) => new CameraShakeInstance();
        public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime) => new CameraShakeInstance();
    }
}

namespace DoozyUI
{
    public class UIElement : MonoBehaviour { }

    public class UIEffect : MonoBehaviour
    {
        public UIElement targetUIElement { get; set; }
        public bool useCustomOrderInLayer, useCustomSortingLayerName;
        public string customSortingLayerName;
        public int customOrderInLayer;
        public void RegisterToUIManager() { }
    }
}

namespace FastMobilePostProcessing
{
    public class FastMobileBloomDOF : MonoBehaviour { }
}
