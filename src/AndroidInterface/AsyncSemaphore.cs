/*
 * m_waiters both queues the pending waits and serves as the lock guarding m_currentCount. A
 * released count goes either to the oldest waiter or back into m_currentCount, never to both.
 * Example: with initialCount 1, the first WaitAsync takes the count (0) and the second queues;
 * Release then completes the second and the count stays 0.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AndroidInterface
{
    // Counting semaphore for await: WaitAsync completes at once while a count is free, otherwise
    // when Release hands the count on, in the order the waiters came.
    public class AsyncSemaphore
    {
        private static readonly Task s_completed = Task.FromResult(true);
        private readonly Queue<TaskCompletionSource<bool>> m_waiters = new Queue<TaskCompletionSource<bool>>();
        private int m_currentCount;

        public AsyncSemaphore(int initialCount)
        {
            m_currentCount = initialCount;
        }

        public Task WaitAsync()
        {
            lock (m_waiters)
            {
                if (m_currentCount > 0)
                {
                    --m_currentCount;
                    return s_completed;
                }
                // The releaser's thread does not run the waiter's continuation inside SetResult.
                var waiter = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                m_waiters.Enqueue(waiter);
                return waiter.Task;
            }
        }

        public void Release()
        {
            TaskCompletionSource<bool> toRelease = null;
            lock (m_waiters)
            {
                if (m_waiters.Count > 0)
                    toRelease = m_waiters.Dequeue();
                else
                    ++m_currentCount;
            }
            // Completed outside the lock, so no continuation starts while it is held.
            if (toRelease != null)
                toRelease.SetResult(true);
        }
    }
}
