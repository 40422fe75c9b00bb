// Stand-in for Unity's player loop: the host calls Frame() once a frame; it steps the coroutines and
// runs the continuations posted to the main thread's SynchronizationContext.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine
{
    public static class Host
    {
        private static readonly MainThreadContext context = new MainThreadContext();
        private static readonly List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
        private static Thread mainThread;

        internal static bool IsMainThread => Thread.CurrentThread == mainThread;

        /// <summary>Makes the calling thread the main thread.</summary>
        public static void Install()
        {
            mainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(context);
        }

        public static void Frame(float deltaTime = 1f / 60)
        {
            if (!IsMainThread || SynchronizationContext.Current != context)
            {
                Install();
            }
            Time.deltaTime = deltaTime;
            foreach (var entry in routines.ToArray())
            {
                if (!entry.owner || !entry.owner.gameObject.activeInHierarchy || !entry.routine.MoveNext())
                {
                    routines.Remove(entry);
                }
            }
            context.RunPosted();
        }

        /// <summary>Runs frames until done() holds; throws after the timeout.</summary>
        public static void RunUntil(Func<bool> done, int timeoutMilliseconds = 20000)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                if (clock.ElapsedMilliseconds > timeoutMilliseconds)
                {
                    throw new TimeoutException();
                }
                Frame();
                Thread.Sleep(1);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                routines.Add((owner, routine));
            }
        }

        internal static void Post(Action action) => context.Post(_ => action(), null);

        private class MainThreadContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> posted = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback callback, object state) => posted.Enqueue((callback, state));

            public void RunPosted()
            {
                for (var count = posted.Count; count > 0 && posted.TryDequeue(out var item); count--)
                {
                    item.callback(item.state);
                }
            }
        }
    }
}
