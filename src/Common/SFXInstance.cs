using UnityEngine;

namespace Common
{
    // One playing sound effect; removes itself once its clip is over.
    public class SFXInstance : MonoBehaviour
    {
        public AudioSource audioSource;
        internal float lifeTime;

        void Update()
        {
            lifeTime -= Time.unscaledDeltaTime;
            if (lifeTime <= 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
