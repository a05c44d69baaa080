using System;
using System.Collections.Generic;

namespace IXBERO.Core
{
    public class TimerManager : Singleton<TimerManager>
    {
        private readonly List<(Timer timer, DateTimeKind kind, DateTime fireTime, Action action)> _timers = new List<(Timer, DateTimeKind, DateTime, Action)>();

        public Timer CreateClockTimer(DateTimeKind kind, TimeSpan span, Action action)
        {
            Timer timer = new Timer();
            _timers.Add((timer, kind, Now(kind) + span, action));
            return timer;
        }

        private static DateTime Now(DateTimeKind kind)
        {
            return kind == DateTimeKind.Local ? DateTime.Now : DateTime.UtcNow;
        }

        private void Update()
        {
            // A timer runs once, when the wall clock of its kind passes its time; a cancelled one never runs.
            foreach (var entry in _timers.FindAll(entry => Now(entry.kind) >= entry.fireTime))
            {
                _timers.Remove(entry);
                if (!entry.timer.Cancelled)
                {
                    entry.action();
                }
            }
        }
    }
}
