/*
 * On Awake, reads a configured list of entries and schedules each one. Activation, deactivation
 * and level reload run as coroutines that wait out the entry's delay. Destruction is handed
 * straight to Unity's delayed Destroy. All timers start together at Awake, so each delay is
 * measured from load rather than from the previous entry.
 */
using System;
using System.Collections;
using UnityEngine;

namespace UnitySampleAssets.Utility
{
    public class TimedObjectActivator : MonoBehaviour
    {
        [Serializable]
        public class Entry
        {
            public GameObject target;
            public Action action;
            public float delay;
        }

        [Serializable]
        public class Entries
        {
            /// <summary>
            /// Awake loops over this array, so it must be assigned, even if it is empty.
            /// </summary>
            public Entry[] entries;
        }

        public Entries entries = new Entries();


        public enum Action
        {
            Activate,
            Deactivate,
            Destroy,
            ReloadLevel,
            Call
        }


        private void Awake()
        {
            foreach (var entry in entries.entries)
            {
                switch (entry.action)
                {
                    case Action.Activate:
                        // These coroutines run on this component, so deactivating or destroying
                        // its game object before a delay ends stops them.
                        StartCoroutine( Activate( entry ) );
                        break;

                    case Action.Deactivate:
                        StartCoroutine( Deactivate( entry ) );
                        break;

                    case Action.Destroy:
                        // Destroy takes the delay directly, so this action needs no coroutine.
                        Destroy(entry.target, entry.delay);
                        break;

                    case Action.ReloadLevel:
                        StartCoroutine(ReloadLevel(entry));
                        break;

                }
            }
        }


        private IEnumerator Activate(Entry entry)
        {
            yield return new WaitForSeconds(entry.delay);
            entry.target.SetActive(true);
        }


        private IEnumerator Deactivate(Entry entry)
        {
            yield return new WaitForSeconds(entry.delay);
            entry.target.SetActive(false);
        }


        private IEnumerator ReloadLevel(Entry entry)
        {
            yield return new WaitForSeconds(entry.delay);
            // Reloads by build index, which restarts this scene, including this component. Its
            // Awake then schedules every entry again.
            Application.LoadLevel(Application.loadedLevel);
        }
    }
}
