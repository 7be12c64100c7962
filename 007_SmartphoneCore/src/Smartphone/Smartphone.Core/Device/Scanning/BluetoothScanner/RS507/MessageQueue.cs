/*
 * Holds outgoing items and treats the one Peek handed out most recently as outstanding until Pop
 * acknowledges it. Each time its 1.5 second timer runs out without a Pop, Peek returns that item
 * again, up to ResendAttemptCount repeats, and then moves to the next posted item. With the
 * defaults, an unacknowledged item A is returned at once, again after 1500 ms and again after 3000
 * ms, three sends in all, before Peek waits for the next item.
 */
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using System;

namespace Smartphone.Core.Device.BluetoothScanner.RS507
{

    public class MessageQueue<T> where T : class
    {
        private readonly BlockingCollection<T> _buffer;
        private T _lastItem;
        private byte _resendCount;
        private Task _resendTask;
        
        private CancellationTokenSource _cancellationTokenSource;

        public static TimeSpan ResendTimeout = TimeSpan.FromMilliseconds(1500);
        public static byte ResendAttemptCount = 2;

        /// <summary>
        /// Counts the outstanding item as well as the items still queued.
        /// </summary>
        public int Count
        {
            get
            {
                var count = _buffer.Count;
                if (_lastItem != null) { count++;  }
                return count;
            }
        }

        public bool IsCurrentMessageResend => _resendCount > 0;

        public MessageQueue()
        {
            _buffer = new BlockingCollection<T>();
        }

        public T Peek(CancellationToken token)
        {
            T item = null;

            if (_resendTask != null && _resendCount < ResendAttemptCount)
            {
                // wait on the timeout, if we get something, return the last item, increment the resend count
                try
                {
                    // Cancelling the caller's token also cancels the resend timer, which ends this
                    // wait.
                    token.Register(() => _cancellationTokenSource.Cancel());
                    _resendTask.Wait(_cancellationTokenSource.Token);
                    // A cancelled timer means Pop acknowledged the item or the caller stopped, so
                    // nothing is resent.
                    if (!_cancellationTokenSource.IsCancellationRequested)
                    {
                        item = _lastItem;
                        _resendCount++;
                    }
                }
                catch (TaskCanceledException) { }
                catch (OperationCanceledException) { }
            }

            if (item == null)
            {
                // wait until we can take an item
                _buffer.TryTake(out item, Timeout.Infinite, token);
                // A newly taken item resets the resend count and starts a new timer.
                _lastItem = item;
                _resendCount = 0;
                _cancellationTokenSource = new CancellationTokenSource();
                _resendTask = Task.Delay(ResendTimeout, _cancellationTokenSource.Token);
            }

            return item;
        }

        public T Pop()
        {
            // Once Peek has taken any item, Pop clears the outstanding item and returns null if
            // none is set. Before that, it takes from the queue without waiting.
            if (_cancellationTokenSource != null)
            {
                var item = _lastItem;
                _lastItem = null;
                _resendCount = 0;
                _cancellationTokenSource.Cancel();
                return item;
            }

            _buffer.TryTake(out T item2);
            return item2;
        }

        public void Post(T item)
        {
            _buffer.Add(item);
        }
    }
}
