/*
 * Plays one of the Animator states, picked at random, when the object starts; rePlay picks again
 * and may repeat the last.
 */
using UnityEngine;

namespace Game.CrazyBus.Scripts
{
    public class RandomPlayAniOnStart : MonoBehaviour
    {
        /// <summary>
        /// The states of the home figures' Animator.
        /// </summary>
        private static readonly string[] states = {"idle", "wave", "cheer"};

        private void Start()
        {
            rePlay();
        }

        public void rePlay()
        {
            // The integer Random.Range leaves out its upper bound, so the index runs from 0 to 2.
            GetComponent<Animator>().Play(states[Random.Range(0, states.Length)]);
        }
    }
}
