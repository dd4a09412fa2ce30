/*
 * Mutual exclusion for async code. LockAsync waits on a one-permit AsyncSemaphore and yields a
 * Releaser whose Dispose returns the permit, so callers write using (await x.LockAsync()).
 */
using System;
using System.Threading.Tasks;

namespace AndroidInterface
{
    public class AsyncLock
    {
        private readonly AsyncSemaphore m_semaphore;
        private readonly Task<Releaser> m_releaser;

        public AsyncLock()
        {
            m_semaphore = new AsyncSemaphore(1);
            // A cached completed task is handed out whenever the permit is free at once, so no
            // allocation is needed in that case.
            m_releaser = Task.FromResult(new Releaser(this));
        }

        public Task<Releaser> LockAsync()
        {
            var wait = m_semaphore.WaitAsync();
            if (wait.IsCompleted)
            {
                return m_releaser;
            }
            else
            {
                return wait.ContinueWith(
                    (_, state) => new Releaser((AsyncLock)state),
                    this,
                    System.Threading.CancellationToken.None,
                    TaskContinuationOptions.ExecuteSynchronously,
                    TaskScheduler.Default);
            }
        }

        public struct Releaser : IDisposable
        {
            private readonly AsyncLock m_toRelease;

            internal Releaser(AsyncLock toRelease)
            {
                m_toRelease = toRelease;
            }

            public void Dispose()
            {
                // A default Releaser has no lock, so disposing it does nothing.
                if (m_toRelease != null)
                    m_toRelease.m_semaphore.Release();
            }
        }
    }
}
