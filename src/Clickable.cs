/*
 * Turns Unity's mouse-up-as-button message on a collider into an OnClickEvent that carries the
 * clicked object. Instance reuses an object's existing Clickable or adds one, so all subscribers
 * share a single component.
 */
using System;
using UnityEngine;

namespace IXBEROEngine
{
    public class Clickable : MonoBehaviour
    {
        public event Action<GameObject> OnClickEvent;

        public static Clickable Instance(GameObject target)
        {
            Clickable clickable = target.GetComponent<Clickable>();
            if (clickable == null)
            {
                clickable = target.AddComponent<Clickable>();
            }
            return clickable;
        }

        private void OnMouseUpAsButton()
        {
            if (OnClickEvent != null)
            {
                OnClickEvent(gameObject);
            }
        }
    }
}
