// Stand-in for UnityEngine.MonoBehaviour: the base of the game's scripts. The engine finds their messages
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) by name and runs their coroutines and
// delayed calls on game time.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_EnableSent;     // OnEnable sent and OnDisable not yet
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (m_Destroyed || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Scheduler.Start(this, routine);
        }

        // Stops this script's coroutines whose iterator method has that name.
        public void StopCoroutine(string methodName)
        {
            // Unity matches only coroutines started by name; this matches any by iterator name.
            Scheduler.Stop(this, methodName);
        }

        public void Invoke(string methodName, float time)
        {
            Scheduler.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Scheduler.AddInvoke(this, methodName, time, repeatRate);
        }
    }
}
