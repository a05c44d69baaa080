using UnityEngine;

namespace IXBERO.Core
{
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                // The manager is created on its own GameObject on first use.
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return _instance;
            }
        }

        // A manager that the scene holds is the instance too.
        protected virtual void Awake()
        {
            _instance = (T)this;
        }

        public static bool IsAvailable
        {
            get
            {
                return _instance != null;
            }
        }
    }
}
