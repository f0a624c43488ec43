/*
 * Sound effect asset. Each Play call creates a new object with an audio source and an SFXInstance,
 * which removes the object once the clip length has passed.
 */
using UnityEngine;

namespace Common
{
    public class SFX : ScriptableObject
    {
        public AudioClip[] clips;
        public float volume = 1;

        // Plays one of the clips in a new object under parent; stays silent while sound effects are off.
        public SFXInstance Play(Transform parent)
        {
            GameObject go = new GameObject("SFX_" + name);
            go.transform.SetParent(parent, false);
            SFXInstance instance = go.AddComponent<SFXInstance>();
            AudioSource source = go.AddComponent<AudioSource>();
            instance.audioSource = source;

            if (clips != null && clips.Length > 0)
            {
                // The integer Random.Range excludes its upper bound, so any clip index can be
                // picked.
                source.clip = clips[Random.Range(0, clips.Length)];
            }
            source.volume = volume;
            // Without a clip the lifetime is 0, so the object is removed on its next update. With
            // sound effects off, the object still lives for the clip length but plays nothing.
            instance.lifeTime = source.clip != null ? source.clip.length : 0;
            if (AudioManager.SFXEnabled)
            {
                source.Play();
            }
            return instance;
        }
    }
}
