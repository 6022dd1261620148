/*
 * Plays looping music and a looping police siren from two AudioSources added to one scene object,
 * with clips loaded from Resources/Sound. Other code reaches it through instance, so it needs a
 * live scene object.
 */
using UnityEngine;

namespace Game.CrazyBus.Scripts
{
    /// <summary>
    /// Music and the police siren, on a scene object. Sounds are under Resources/Sound.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        public static AudioManager instance;
        private AudioSource bgm;
        private AudioSource cop;

        private void Awake()
        {
            // Each new object overwrites instance, so the last one to wake is the one used.
            instance = this;
            bgm = gameObject.AddComponent<AudioSource>();
            bgm.loop = true;
            cop = gameObject.AddComponent<AudioSource>();
            cop.loop = true;
            cop.clip = Resources.Load<AudioClip>("Sound/cop");
        }

        public void playBgm1()
        {
            playBgm("bgm1");
        }

        public void playBgm2()
        {
            playBgm("bgm2");
        }

        public void playBgm3()
        {
            playBgm("bgm3");
        }

        private void playBgm(string name)
        {
            // Swapping the clip and calling Play restarts the music, even when the same track is
            // asked for again.
            bgm.clip = Resources.Load<AudioClip>("Sound/" + name);
            bgm.Play();
        }

        public void playCop()
        {
            // Calling Play on a source that is already playing would restart the siren, so
            // repeated calls leave it running.
            if (!cop.isPlaying)
            {
                cop.Play();
            }
        }

        public void stopCop()
        {
            cop.Stop();
        }
    }
}
