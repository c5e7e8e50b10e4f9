using System;
using System.Collections.Concurrent;

namespace GameTool
{
    // Work handed to the main thread: GameManager.FixedUpdate runs what is queued, in order.
    public static class Event
    {
        public static readonly ConcurrentQueue<Action> inEvents = new ConcurrentQueue<Action>();
        public static readonly ConcurrentQueue<Action> outEvents = new ConcurrentQueue<Action>();

        public static void processInEvents() { Run(inEvents); }
        public static void processOutEvents() { Run(outEvents); }

        private static void Run(ConcurrentQueue<Action> queue)
        {
            while (queue.TryDequeue(out Action a)) a();
        }
    }
}
