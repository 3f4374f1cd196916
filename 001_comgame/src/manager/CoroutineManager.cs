using System.Collections;
using UnityEngine;

namespace com.game.manager
{
    /// <summary>Runs coroutines for code that is no MonoBehaviour, on a GameObject of its own.</summary>
    public class CoroutineManager : MonoBehaviour
    {
        private static CoroutineManager instance;

        /// <summary>Unless immediately, the coroutine's first step waits for the next frame.</summary>
        public static Coroutine StartCoroutine(IEnumerator routine, bool immediately)
        {
            if (!instance)
            {
                instance = new GameObject("CoroutineManager").AddComponent<CoroutineManager>();
            }
            return instance.StartCoroutine(immediately ? routine : NextFrame(routine));
        }

        private static IEnumerator NextFrame(IEnumerator routine)
        {
            yield return null;
            yield return routine;
        }
    }
}
