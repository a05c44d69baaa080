using System;
using System.Collections.Generic;
using IXBERO.Core;
using UnityEngine;

namespace IXBERO.Scheduling
{
    public class Scheduler : Singleton<Scheduler>
    {
        private List<(GameObject owner, Action action)> _nextFrame = new List<(GameObject, Action)>();

        public void ExecuteNextFrame(GameObject owner, Action action)
        {
            _nextFrame.Add((owner, action));
        }

        // An action whose owner was destroyed meanwhile does not run.
        private void Update()
        {
            List<(GameObject owner, Action action)> actions = _nextFrame;
            _nextFrame = new List<(GameObject, Action)>();
            foreach (var entry in actions)
            {
                if (entry.owner != null)
                {
                    entry.action();
                }
            }
        }
    }
}
