/*
 * Timer keeps a list of pending items. Post2Really and Post2Scale add one and return its id,
 * Update adds each frame's time to every live item and fires those that reached their delay, and
 * Cancel removes items by id. Update walks a copy of the list, so callbacks may post or cancel
 * timers during the pass.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Calls back every delay seconds, repeat times (-1 = until cancelled), passing the number of
    /// calls so far (1 on the first). Really timers run on unscaled time, scale timers on scaled
    /// time. Ids start at 1.
    /// </summary>
    public class Timer : TMonoSingleton<Timer>
    {
        private class TimeItem
        {
            public int id;
            public Action<int> callback;
            public float delay;
            public int repeat;
            public int count;
            public float elapsed;
            public bool unscaled;
            public bool dead;
        }

        private List<TimeItem> m_Items = new List<TimeItem>();
        private int m_NextId = 1;

        public int Post2Really(Action<int> callback, float delay, int repeat = 1)
        {
            return Post(callback, delay, repeat, true);
        }

        public int Post2Scale(Action<int> callback, float delay, int repeat = 1)
        {
            return Post(callback, delay, repeat, false);
        }

        public void Cancel(int id)
        {
            for (int i = m_Items.Count - 1; i >= 0; i--)
            {
                if (m_Items[i].id == id)
                {
                    // The flag lets the current Update pass skip an item that an earlier callback
                    // cancelled.
                    m_Items[i].dead = true;
                    m_Items.RemoveAt(i);
                }
            }
        }

        private int Post(Action<int> callback, float delay, int repeat, bool unscaled)
        {
            TimeItem item = new TimeItem();
            item.id = m_NextId++;
            item.callback = callback;
            item.delay = delay;
            item.repeat = repeat;
            item.unscaled = unscaled;
            m_Items.Add(item);
            return item.id;
        }

        private void Update()
        {
            foreach (TimeItem item in m_Items.ToArray())
            {
                if (item.dead)
                {
                    continue;
                }
                item.elapsed += item.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                if (item.elapsed < item.delay)
                {
                    continue;
                }
                // The overshoot carries over: delay 1 and elapsed 1.3 fire once and start the next
                // wait at 0.3; an item fires at most once per frame.
                item.elapsed -= item.delay;
                item.count++;
                // A repeat of 0 or less never ends. The item is removed before its last callback,
                // so with repeat 3 the calls get 1, 2 and 3, and the id is already gone during the
                // third.
                if (item.repeat > 0 && item.count >= item.repeat)
                {
                    Cancel(item.id);
                }
                item.callback(item.count);
            }
        }
    }
}
