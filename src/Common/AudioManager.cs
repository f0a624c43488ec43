/*
 * Holds the sound switches: a static sound-effects flag that any code can read, and music muting
 * done on the serialized music source.
 */
using UnityEngine;

namespace Common
{
    public class AudioManager : MonoBehaviour
    {
        [SerializeField] protected AudioSource musicSource;

        public static bool SFXEnabled { get; private set; } = true;

        public void SetSFXEnabled(bool value)
        {
            SFXEnabled = value;
        }

        public void SetMusicEnabled(bool value)
        {
            musicSource.mute = !value;
        }
    }
}
