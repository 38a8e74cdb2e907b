using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;

namespace Picross.Libwp8.Services
{
    /// <summary>
    /// Runs what is posted to it on the game thread: Post only queues the callback, from any
    /// thread, and Update, called by the game every frame, runs what was queued before it. So
    /// await continuations come back to the game loop.
    /// </summary>
    public class XnaSynchronizationContext : SynchronizationContext, IGameComponent, IUpdateable
    {
        private readonly Queue<KeyValuePair<SendOrPostCallback, object>> _posted = new Queue<KeyValuePair<SendOrPostCallback, object>>();

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (_posted)
            {
                _posted.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
            }
        }

        public void Initialize()
        {
        }

        /// <summary>
        /// Callbacks posted while these run wait for the next frame.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            KeyValuePair<SendOrPostCallback, object>[] posted;
            lock (_posted)
            {
                posted = _posted.ToArray();
                _posted.Clear();
            }

            foreach (var callback in posted)
            {
                callback.Key(callback.Value);
            }
        }

        public bool Enabled
        {
            get { return true; }
        }

        public int UpdateOrder
        {
            get { return 0; }
        }

        public event EventHandler<EventArgs> EnabledChanged
        {
            add { }
            remove { }
        }

        public event EventHandler<EventArgs> UpdateOrderChanged
        {
            add { }
            remove { }
        }
    }
}
