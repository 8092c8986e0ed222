/*
 * Plays pooled particle effects in the scene and on UI panels. InitEffectControl stores the
 * ResLoader handed over by GameplayMgr, loads the "mergeEff" prefab through it and registers that
 * prefab as a pool in GameObjectPoolMgr, so it must run before PlayMergeEffect. Each Play method
 * takes an instance from the pool by key and does nothing further when Allocate yields null.
 * Otherwise it attaches a ParticleCtrller, then parents and places the instance. Most effects hang
 * under this object; PlayEff uses GameplayMgr's effect root, PlayGetBigCoinsEffect the target's
 * parent and PlayUiEffect a caller-given transform.
 */
using UnityEngine;
using System;
using Ixberex;
using FastMobilePostProcessing;
using DG.Tweening;
using DoozyUI;

namespace SydaTia.Game
{
    public class EffectControl : TMonoSingleton<EffectControl>
    {
        private ResLoader m_Loader;

        [SerializeField]
        private LineRenderer m_LineDirection;
        [SerializeField]
        private LineRenderer m_LineRetry;
        [SerializeField]
        private LineRenderer m_LineGuide;

        /// <summary>
        /// The loader is stored before Init runs because Init loads the merge prefab through it; a
        /// null loader makes Init throw.
        /// </summary>
        public void InitEffectControl(ResLoader loader)
        {
            Log.i("InitEffectControl.");
            m_Loader = loader;

            Init();
        }

        private void Init()
        {
            GameObject mergeEffObj = m_Loader.LoadSync("mergeEff") as GameObject;
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("mergeEff", mergeEffObj, 100, 10);
        }

        /// <summary>
        /// Clears leftover particles before moving and replaying, so a reused system starts empty
        /// at the new position under this object.
        /// </summary>
        private void PlayParticleSystem(GameObject p, Vector3 position)
        {
            ParticleSystem ps = p.GetComponent<ParticleSystem>();
            ps.Clear();
            ps.transform.SetParent(this.transform);
            ps.transform.position = position;
            ps.Play();
        }


        /// <summary>
        /// Estimates how long a system emits: 0 when emission is off and -1 for a looping system.
        /// Otherwise it is start delay plus lifetime, or delay plus the larger of duration and
        /// lifetime when the rate over distance is positive. Example: delay 0.2, lifetime 1,
        /// duration 2 and a positive distance rate give 0.2 + 2 = 2.2.
        /// </summary>
        private float ParticleSystemLength(ParticleSystem ps)
        {
            float length = 0f;
            if (ps.emission.enabled)
            {
                if (ps.main.loop)
                {
                    return -1f;
                }
                float emitLength = 0f;
                if (ps.emission.rateOverDistanceMultiplier <= 0f)
                {
                    emitLength = ps.main.startDelayMultiplier + ps.main.startLifetimeMultiplier;
                }
                else
                {
                    //sloppy - using particle system duration as emit duration
                    emitLength = ps.main.startDelayMultiplier + Mathf.Max(ps.main.duration, ps.main.startLifetimeMultiplier);
                }
                if (emitLength > length)
                {
                    length = emitLength;
                }
            }
            return length;
        }

        /// <summary>
        /// Unlike the other helpers, this parents under GameplayMgr.trsRootEffect and leaves the
        /// scale untouched.
        /// </summary>
        public void PlayEff(Vector3 pos, string name)
        {
            GameObject effectObj = TMonoSingleton<GameObjectPoolMgr>.S.Allocate(name);

            if (effectObj == null)
            {
                return;
            }

            effectObj.AddMissingComponent<ParticleCtrller>();

            effectObj.transform.SetParent(GameplayMgr.S.trsRootEffect);
            effectObj.transform.position = pos;
        }


        public void PlayMergeEffect(Vector3 pos, float scale = 0.5f)
        {
            GameObject effectObj = TMonoSingleton<GameObjectPoolMgr>.S.Allocate("mergeEff");

            if (effectObj == null)
            {
                return;
            }

            effectObj.AddMissingComponent<ParticleCtrller>();

            effectObj.transform.SetParent(this.transform);
            effectObj.transform.position = pos;
            effectObj.transform.localScale = Vector3.one * scale;
        }

        /// <summary>
        /// Flies a diamond effect from world point src to des, which is read in trs.parent's local
        /// space because DOLocalMove runs after parenting there. Both tweens wait 0.5 s, so with
        /// the default duration the callback fires about 1 s after the call. It also fires at once
        /// when no instance is available, so callers can chain on it either way.
        /// </summary>
        public void PlayGetBigCoinsEffect(Transform trs, Vector3 src, Vector3 des, Action callback = null, float duration = 0.5f)
        {
            GameObject effect = TMonoSingleton<GameObjectPoolMgr>.S.Allocate("Eff_DiamondBigGet");
            if (effect == null)
            {
                if (callback != null) callback();
                return;
            }
            effect.AddMissingComponent<ParticleCtrller>().SetMaxTimeUseless();
            effect.transform.SetParent(trs.parent);
            effect.transform.position = src;
            effect.transform.localScale = Vector3.one;
            effect.transform.DOScale(Vector3.one * 0.5f, duration).SetDelay(0.5f);
            effect.transform.DOLocalMove(des, duration).SetDelay(0.5f).OnComplete(() =>
            {
                if (callback != null) callback();
                effect.GetComponent<ParticleCtrller>().ResetMaxTimeUseful(-1);
            });
        }

        public void PlayHitEffect(Vector3 pos)
        {
            GameObject effectObj = TMonoSingleton<GameObjectPoolMgr>.S.Allocate("p_Correct");

            if (effectObj == null)
            {
                return;
            }

            effectObj.AddMissingComponent<ParticleCtrller>();

            effectObj.transform.SetParent(this.transform);
            effectObj.transform.position = pos;
            effectObj.transform.localScale = Vector3.one;
        }

        public void PlayWordEffect(string word, Vector3 pos)
        {
            // The pool key is built from the word, e.g. "great" gives "p_eff_great".
            GameObject effectObj = TMonoSingleton<GameObjectPoolMgr>.S.Allocate($"p_eff_{word}");

            if (effectObj == null)
            {
                return;
            }

            effectObj.AddMissingComponent<ParticleCtrller>();

            effectObj.transform.SetParent(this.transform);
            // Raised 2 units and pulled 1.5 toward negative z, so pos (1, 0, 0) ends at (1, 2,
            // -1.5).
            effectObj.transform.position = pos + Vector3.up * 2 + Vector3.back * 1.5f;
            effectObj.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Returns the controller, or null when allocation fails. The callback is assigned as
        /// overCallback, even when it is null, replacing whatever an earlier use of the instance
        /// left there.
        /// </summary>
        public ParticleCtrller PlayBingoEffect(Vector3 pos, string name = "p_boom", Action callback = null)
        {
            GameObject effectObj = TMonoSingleton<GameObjectPoolMgr>.S.Allocate(name);

            if (effectObj == null)
            {
                return null;
            }
            effectObj.AddMissingComponent<ParticleCtrller>().overCallback = callback;

            effectObj.transform.SetParent(this.transform);
            effectObj.transform.position = pos;
            effectObj.transform.localScale = Vector3.one;
            return effectObj.GetComponent<ParticleCtrller>();
        }

        public void PlaySplashEffect(Vector3 pos, string name)
        {
            GameObject effectObj = TMonoSingleton<GameObjectPoolMgr>.S.Allocate(name);

            if (effectObj == null)
            {
                return;
            }

            effectObj.AddMissingComponent<ParticleCtrller>();

            effectObj.transform.SetParent(this.transform);
            // Only x comes from pos; y is pinned at -7 and z at 0.
            effectObj.transform.position = new Vector3(pos.x, -7, 0);
        }

        public void PlayUiEffect(string name, Transform parent, UIElement element, float scale = 50f)
        {
            GameObject effectObj = TMonoSingleton<GameObjectPoolMgr>.S.Allocate(name);
            if (effectObj == null) return;
            // Layer 5 is Unity's built-in UI layer, so cameras that render only UI still draw the
            // instance.
            effectObj.SetAllLayer(5);
            effectObj.AddMissingComponent<ParticleCtrller>();
            effectObj.transform.SetParent(parent);
            effectObj.transform.localPosition = Vector3.zero;
            effectObj.transform.localScale = Vector3.one * scale;


            // UIEffect ties the particles to element and forces sorting layer "UI" at order 50 so
            // they sort among the UI.
            UIEffect uiEffect = effectObj.AddMissingComponent<UIEffect>();
            uiEffect.targetUIElement = element;
            uiEffect.RegisterToUIManager();
            uiEffect.useCustomOrderInLayer = true;
            uiEffect.useCustomSortingLayerName = true;
            uiEffect.customSortingLayerName = "UI";
            uiEffect.customOrderInLayer = 50;

            effectObj.GetComponent<ParticleSystem>().Play();
        }
    }
}
