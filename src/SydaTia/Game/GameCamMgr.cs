/*
 * Drives the gameplay camera rig. OnSingletonInit caches the starting pose, the child Camera and
 * CameraShaker, and the starting orthographic size, which ResetCam and SmoothCam later use.
 * LateUpdate follows a target across the ground plane while following is on. Shaking keeps one
 * reusable EZCameraShake instance for start and stop, plus separate one-off shakes.
 */
using UnityEngine;
using Ixberex;
using DG.Tweening;
using EZCameraShake;
using FastMobilePostProcessing;

namespace SydaTia.Game
{
	public class GameCamMgr : TMonoSingleton<GameCamMgr>
	{
		[SerializeField]
		private Vector3 m_Offset = new Vector3(0f, 0.5f, -2f);
		[SerializeField]
		private float m_SmoothSpeed = 100f;
		[SerializeField]
		private Transform m_TrsCamTarget;
		[SerializeField]
		private FastMobileBloomDOF m_FastPostCamEff;
		[SerializeField]
		private Vector3 m_ShakeCamParams = new Vector3(2f, 15f, 0.1f);
		private bool m_OpenFollow;
        private Camera m_Cam;
        private CameraShaker m_Shaker;
		private CameraShakeInstance m_ShakeInstance;
		private Vector3 m_OriginPos;
		private Vector3 m_OriginRotate;
		private float m_HeightRatio = 1;
		private float m_WidthRatio = 1;
        private float m_BaseSize;

		private Vector3 m_TopDistance = new Vector3(0, 0.687f, 0);
		private Vector3 m_BottomDistance = new Vector3(0, 1.38f, 0);
		
		private float m_ScreenHeight;
		public float ScreenHeight
		{
			get
			{
				return m_ScreenHeight;
			}
		}
		
		private float m_ScreenWidth;
		public float ScreenWidth
		{
			get
			{
				return m_ScreenWidth;
			}
		}

		public Camera gameplayCamera
		{
			get { return m_Cam; }
		}
		
		public Vector3 camPosition
		{
			set
			{
				this.transform.position = value;
			}
			get
			{
				return transform.position;
			}
		}
		
		// 这个一般是初始化
		public override void OnSingletonInit()
		{
			m_OriginPos = this.transform.position;
			m_OriginRotate = this.transform.eulerAngles;
			m_Cam = GetComponentInChildren<Camera>();
			m_Shaker = GetComponentInChildren<EZCameraShake.CameraShaker>();
            m_BaseSize = m_Cam.orthographicSize;
            Log.i("InitCameraMgr");

			if(m_FastPostCamEff == null)
			{
				m_FastPostCamEff = GetComponentInChildren<FastMobileBloomDOF>();
			}
		}

		public void CheckDeviceAspect()
		{
			Log.e("hahaha");
			float ratio = 0.23834077f;
			// The size is the height-to-width ratio divided by a fixed constant; a 1080 by 1920
			// portrait screen gives 1.778 / 0.23834 ≈ 7.46.
			gameplayCamera.orthographicSize = (float)Screen.height / Screen.width / ratio;
		}

		public void ResetCam()
		{
			this.transform.position = m_OriginPos;
			this.transform.eulerAngles = m_OriginRotate;
		}

		public void SetFollowState(bool state)
		{
			m_OpenFollow = state;
		}

		void LateUpdate()
		{
			if (m_TrsCamTarget != null && m_OpenFollow)
			{
				// The target's height is dropped, so the camera tracks only x and z plus m_Offset.
				Vector3 desiredPosition = new Vector3(m_TrsCamTarget.position.x, 0, m_TrsCamTarget.position.z) + m_Offset;
				// With the default speed of 100, the Lerp factor at 60 fps is about 1.67, which
				// Vector3.Lerp clamps to 1, so the rig snaps to the target. Smoothing only shows
				// once m_SmoothSpeed * deltaTime stays below 1.
				this.transform.position = Vector3.Lerp(transform.position, desiredPosition, m_SmoothSpeed * Time.deltaTime);
			}
		}

		public void SetTargeter(Transform target)
		{
			m_TrsCamTarget = target;
		}

		/// <summary>
		/// Expects a started shake. It marks that shake for removal once inactive and drops the
		/// reference, so the next StartShakeCam creates a new one.
		/// </summary>
		protected void CleanCam()
		{
			m_ShakeInstance.DeleteOnInactive = true;
			m_ShakeInstance = null;
		}
		
		public void AddCamTarget(Transform trsTarget)
		{
			m_TrsCamTarget = trsTarget;
		}

        /// <summary>
        /// The first call creates a shake that is kept alive after fading out, so a later call
        /// after StopShakeCam reuses it with new magnitude and roughness.
        /// </summary>
        public void StartShakeCam(float magn = 0.1f,float rough = 5f,float fadeInTime = 0.2f)
        {
			if(m_ShakeInstance == null)
			{
				m_ShakeInstance = CameraShaker.Instance.StartShake(magn, rough, fadeInTime);
				m_ShakeInstance.DeleteOnInactive = false;
			}
			else
			{
            	m_ShakeInstance.ScaleMagnitude = magn;
            	m_ShakeInstance.ScaleRoughness = rough;
            	m_ShakeInstance.StartFadeIn(fadeInTime);
			}
        }

        public void StopShakeCam(float fadeOutTime = 0.2f)
        {
			if(m_ShakeInstance != null)
			{
            	m_ShakeInstance.StartFadeOut(fadeOutTime);
			}
        }

        /// <summary>
        /// The target size is relative to the size captured at init, so calls never compound: base
        /// 5 and rate 1.2 give 6.
        /// </summary>
        public void SmoothCam(float sizeRate, float duration = 0.3f)
        {
            if (m_Cam != null)
            {
                m_Cam.DOOrthoSize(m_BaseSize * sizeRate, duration);
            }
        }

		public void ShakeExtraOnce(float magn = 0.1f, float rough = 5f, float fadeTime = 0.2f)
        {
			// An independent one-off shake that uses the same fade time in and out and copies in
			// the shaker's default influences.
			CameraShakeInstance shakeInstance = CameraShaker.Instance.ShakeOnce(magn, rough, fadeTime, fadeTime);
			shakeInstance.PositionInfluence = m_Shaker.DefaultPosInfluence;
			shakeInstance.RotationInfluence = m_Shaker.DefaultRotInfluence;

        }
    }
}
