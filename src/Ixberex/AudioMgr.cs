/*
 * Plays clips on child objects, each with its own AudioSource, and keeps them in a map under ids
 * that count up from 1. PlayBg swaps the single background track and PlaySound adds effects. A
 * timer stops and destroys each non-looping clip after its length. The music switch mutes or
 * unmutes the current background, while the sound switch only affects later PlaySound calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Each sound plays on its own AudioSource, known by the id Play* returns. The music and sound
    /// switches are kept in PlayerPrefs.
    /// </summary>
    public class AudioMgr : TMonoSingleton<AudioMgr>
    {
        private const string MUSIC_ENABLE_KEY = "audio_music_enable";
        private const string SOUND_ENABLE_KEY = "audio_sound_enable";

        private Dictionary<int, AudioSource> m_Sources = new Dictionary<int, AudioSource>();
        private ResLoader m_Loader = ResLoader.Allocate("AudioMgr");
        private int m_NextId = 1;
        /// <summary>
        /// -1 means no background. Stop(-1) finds nothing, since ids start at 1.
        /// </summary>
        private int m_BgId = -1;

        public bool isMusicEnable
        {
            get { return PlayerPrefs.GetInt(MUSIC_ENABLE_KEY, 1) == 1; }
            set
            {
                PlayerPrefs.SetInt(MUSIC_ENABLE_KEY, value ? 1 : 0);
                PlayerPrefs.Save();
                AudioSource bg;
                if (m_Sources.TryGetValue(m_BgId, out bg))
                {
                    bg.mute = !value;
                }
            }
        }

        public bool isSoundEnable
        {
            get { return PlayerPrefs.GetInt(SOUND_ENABLE_KEY, 1) == 1; }
            set
            {
                PlayerPrefs.SetInt(SOUND_ENABLE_KEY, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        public int PlayBg(string name, bool loop)
        {
            Stop(m_BgId);
            // With music off the track still plays, muted, so turning music on later unmutes it in
            // place.
            m_BgId = Play(name, loop, !isMusicEnable);
            return m_BgId;
        }

        /// <summary>
        /// Returns -1 and plays nothing while sound is switched off.
        /// </summary>
        public int PlaySound(string name, bool loop = false, Action<int> callback = null, int customEventID = -1)
        {
            // Switching sound off does not stop a sound that is already playing.
            if (!isSoundEnable)
            {
                return -1;
            }
            return Play(name, loop, false);
        }

        public void SetVolume(int id, float volume)
        {
            AudioSource source;
            if (m_Sources.TryGetValue(id, out source))
            {
                source.volume = volume;
            }
        }

        /// <summary>
        /// A missing clip gives -1 and uses up no id.
        /// </summary>
        private int Play(string name, bool loop, bool mute)
        {
            AudioClip clip = m_Loader.LoadSync<AudioClip>(name);
            if (clip == null)
            {
                return -1;
            }
            int id = m_NextId++;
            GameObject go = new GameObject(clip.name);
            go.transform.SetParent(transform);
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.loop = loop;
            source.mute = mute;
            source.Play();
            m_Sources.Add(id, source);
            if (!loop)
            {
                // The timer holds this one id, so it stops only this source, and does nothing if
                // the source was already stopped.
                TMonoSingleton<Timer>.S.Post2Really(count => Stop(id), clip.length);
            }
            return id;
        }

        private void Stop(int id)
        {
            AudioSource source;
            if (m_Sources.TryGetValue(id, out source))
            {
                m_Sources.Remove(id);
                Destroy(source.gameObject);
            }
        }
    }
}
