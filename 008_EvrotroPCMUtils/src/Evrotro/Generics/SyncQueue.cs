/*
 * Lets producer threads add items and consumer threads take them, waiting up to a given time when
 * the queue is empty. Every operation locks the one inner queue, and Enqueue pulses that lock so a
 * waiting Dequeue wakes and reads the new item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Evrotro.Generics
{
    /// <summary>
    /// A blocking syncronized queue over generics objects, depending on the method can be used 
    /// in place of regular Queue equal methods.
    /// </summary>
    /// <typeparam name="T">Any class, type</typeparam>
    public class SyncQueue<T>
    {
        /// <summary>
        /// Serves both as the storage and as the lock and wait object for all members.
        /// </summary>
        private Queue<T> m_queue = new Queue<T>();

        /// <summary>
        /// enqueue an item to the queue.
        /// </summary>
        /// <param name="item"></param>
        public void Enqueue(T item)
        {
            lock (m_queue)
            {
                m_queue.Enqueue(item);
                // Wakes every thread blocked in Dequeue; they resume only after this lock is
                // released.
                System.Threading.Monitor.PulseAll(m_queue);
            }
        }

        /// <summary>
        /// Pull an object from the queue out into the reference 'item' variable, and maintain the result in the bool
        /// variable - if it is timed out (return false) or succesful (return true).
        /// 
        /// If queue is empty, wait until the queue has an item to pull, if the queue is empty after the timeout 
        /// the method returns false, and nothing is pulled out from the queue.
        /// </summary>
        /// <param name="item">reference variable for the dequeued item.</param>
        /// <param name="timeout">timeout for the maintained Dequeue (in milliseconds)</param>
        /// <returns>Result if the Dequeue method succeeded (no timeouts)</returns>
        public bool Dequeue(ref T item, int timeout)
        {
            lock (m_queue)
            {
                if (m_queue.Count == 0)
                {
                    // Wait releases the lock while blocked and reacquires it before returning;
                    // true means a pulse came within timeout milliseconds, false means the time
                    // elapsed, and -1 waits forever.
                    // Another woken consumer may take the item first, so the count is checked
                    // again and the wait goes on for whatever part of the timeout is left.
                    int start = System.Environment.TickCount;
                    bool signalled = System.Threading.Monitor.Wait(m_queue, timeout);
                    while (signalled && m_queue.Count == 0)
                    {
                        int remaining = timeout == Timeout.Infinite ? Timeout.Infinite
                            : System.Math.Max(0, timeout - (System.Environment.TickCount - start));
                        signalled = System.Threading.Monitor.Wait(m_queue, remaining);
                    }
                    if (signalled)
                    {
                        item = m_queue.Dequeue();
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // Items already present are taken at once, without waiting, in first-in
                    // first-out order.
                    item = m_queue.Dequeue();
                    return true;
                }
            }
        }

        /// <summary>
        /// Clears the queue, removes all its items (without returning any).
        /// </summary>
        public void Clear()
        {
            lock (m_queue)
            {
                m_queue.Clear();
            }
        }
    }
}
