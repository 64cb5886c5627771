// Stand-in for Android's Android.OS.Looper, Handler and SystemClock, written for this project.
// There is one UI loop (MainLooper). The host starts it on a dedicated thread with Start(), runs
// work on it with Invoke() and waits with WaitIdle() until no due work is left.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Android.OS
{
    public static class SystemClock
    {
        private static readonly Stopwatch Clock = Stopwatch.StartNew();

        /// <summary>Milliseconds since this process started (the time base of MotionEvent and PostDelayed).</summary>
        public static long UptimeMillis()
        {
            return Clock.ElapsedMilliseconds;
        }
    }

    public sealed class Looper
    {
        private class Work
        {
            public long Due;
            public long Seq;
            public Handler Owner;
            public Action Action;
        }

        [ThreadStatic] private static Looper _current;
        private static readonly Looper Main = new Looper();

        private readonly object _lock = new object();
        private readonly List<Work> _queue = new List<Work>();
        private readonly List<Exception> _crashes = new List<Exception>();
        private long _seq;
        private bool _busy;
        private Thread _thread;

        private Looper()
        {
        }

        /// <summary>The UI thread's loop.</summary>
        public static Looper MainLooper => Main;

        /// <summary>The loop of the calling thread, or null off the UI thread.</summary>
        public static Looper MyLooper()
        {
            return _current;
        }

        public Thread Thread => _thread;

        public bool IsCurrentThread => _current == this;

        /// <summary>
        /// Host: runs the loop on its own thread (named "main"); calling it again does nothing.
        /// </summary>
        public Looper Start()
        {
            lock (_lock)
            {
                if (_thread == null)
                {
                    _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
                    _thread.Start();
                }
            }
            return this;
        }

        /// <summary>
        /// Host: waits until the loop runs nothing and has no work due now (work posted for later,
        /// such as a timer's next tick, does not count). False if the timeout passed first.
        /// </summary>
        public bool WaitIdle(int timeoutMs = 10000)
        {
            if (IsCurrentThread)
                throw new InvalidOperationException("WaitIdle cannot be called on the UI thread.");
            var deadline = SystemClock.UptimeMillis() + timeoutMs;
            lock (_lock)
            {
                if (_thread == null)
                    throw new InvalidOperationException("The UI loop is not started (Looper.MainLooper.Start()).");
                while (true)
                {
                    var now = SystemClock.UptimeMillis();
                    if (!_busy && (_queue.Count == 0 || _queue[0].Due > now))
                        return true;
                    if (now >= deadline)
                        return false;
                    var wait = deadline - now;
                    if (_queue.Count > 0 && _queue[0].Due > now)
                        wait = Math.Min(wait, _queue[0].Due - now);
                    Monitor.Wait(_lock, (int)Math.Max(1, wait));
                }
            }
        }

        /// <summary>
        /// Host: runs the action on the UI thread and waits for it; an exception it throws is
        /// rethrown to the caller. On the UI thread the action runs at once.
        /// </summary>
        public void Invoke(Action action)
        {
            Invoke<object>(() =>
            {
                action();
                return null;
            });
        }

        public T Invoke<T>(Func<T> func)
        {
            if (IsCurrentThread)
                return func();
            T result = default(T);
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Enqueue(null, () =>
                {
                    try
                    {
                        result = func();
                    }
                    catch (Exception ex)
                    {
                        error = ExceptionDispatchInfo.Capture(ex);
                    }
                    finally
                    {
                        done.Set();
                    }
                }, 0);
                Start();
                done.Wait();
            }
            error?.Throw();
            return result;
        }

        /// <summary>
        /// Host/tests: the exceptions that escaped work run on the UI thread since the last call
        /// (each was also printed as Android logs a crash).
        /// </summary>
        public Exception[] TakeCrashes()
        {
            lock (_lock)
            {
                var crashes = _crashes.ToArray();
                _crashes.Clear();
                return crashes;
            }
        }

        internal void Enqueue(Handler owner, Action action, long delayMillis)
        {
            lock (_lock)
            {
                var work = new Work
                {
                    Due = SystemClock.UptimeMillis() + Math.Max(0, delayMillis),
                    Seq = _seq++,
                    Owner = owner,
                    Action = action,
                };
                var i = _queue.Count;
                while (i > 0 && _queue[i - 1].Due > work.Due)
                    i--;
                _queue.Insert(i, work);
                Monitor.PulseAll(_lock);
            }
        }

        internal void Remove(Handler owner, Action action)
        {
            lock (_lock)
            {
                _queue.RemoveAll(w => w.Owner == owner && w.Action == action);
                Monitor.PulseAll(_lock);
            }
        }

        private void Loop()
        {
            _current = this;
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
            while (true)
            {
                Action next;
                lock (_lock)
                {
                    while (true)
                    {
                        var now = SystemClock.UptimeMillis();
                        if (_queue.Count > 0 && _queue[0].Due <= now)
                        {
                            next = _queue[0].Action;
                            _queue.RemoveAt(0);
                            _busy = true;
                            break;
                        }
                        _busy = false;
                        Monitor.PulseAll(_lock);
                        if (_queue.Count == 0)
                            Monitor.Wait(_lock);
                        else
                            Monitor.Wait(_lock, (int)Math.Max(1, _queue[0].Due - now));
                    }
                }
                try
                {
                    next();
                }
                catch (Exception ex)
                {
                    // Android would log the crash and end the app; here it is logged and kept, and
                    // the loop goes on.
                    Console.WriteLine("E/AndroidRuntime: FATAL EXCEPTION: main" + System.Environment.NewLine + ex);
                    lock (_lock)
                        _crashes.Add(ex);
                }
            }
        }

        private sealed class LooperSynchronizationContext : SynchronizationContext
        {
            private readonly Looper _looper;

            public LooperSynchronizationContext(Looper looper)
            {
                _looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                _looper.Enqueue(null, () => d(state), 0);
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                _looper.Invoke(() => d(state));
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }

    public class Handler : Java.Lang.Object
    {
        public Handler(Looper looper)
        {
            Looper = looper;
        }

        public Looper Looper { get; }

        public bool Post(Action action)
        {
            Looper.Enqueue(this, action, 0);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            Looper.Enqueue(this, action, delayMillis);
            return true;
        }

        public void RemoveCallbacks(Action action)
        {
            Looper.Remove(this, action);
        }
    }
}
