/*
 * A one-shot timer that registers itself with EventsService when constructed, adds up elapsed time
 * through Update and calls its delegate once the wait is exceeded. It can also be fired early with
 * CallFunction or stopped with CancelTimer. Every path marks it complete.
 */
using System;
using Kraken.Core.ErrorManagement.Exceptions;

namespace Kraken.Core.Events
{
    public class TimedCallback : Object
    {
        #region delegates

        public delegate void OnEndTime();

        #endregion

        #region variables

        private TimeSpan _ElapsedTime;
        private bool _IsComplete;
        public OnEndTime OnEnd;

        public TimeSpan WaitTime;

        #endregion

        #region Constructors

        public TimedCallback(TimeSpan waitTime, OnEndTime endCall)
        {
            WaitTime = waitTime;
            OnEnd += endCall;
            _ElapsedTime = TimeSpan.Zero;
            EventsService.AddTimedCallback(this);
        }

        #endregion

        public void CancelTimer()
        {
            // A timer that has already fired has left EventsService, so it is not removed again.
            if (!_IsComplete)
            {
                EventsService.RemoveTimedCallback(this);
            }
            _IsComplete = true;
        }

        public void CallFunction()
        {
            if (OnEnd != null)
            {
                OnEnd();
            }
            EventsService.RemoveTimedCallback(this);
            _IsComplete = true;
        }

        internal void Update(TimeSpan timeSinceUpdate)
        {
            _ElapsedTime += timeSinceUpdate;
            // Fires only when elapsed time is strictly greater than WaitTime. With 100 ms and 16
            // ms updates, the sixth update reaches 96 ms and returns; the seventh reaches 112 ms
            // and fires.
            if (_ElapsedTime <= WaitTime)
            {
                return;
            }
            if (OnEnd != null)
            {
                OnEnd();
            }

            // Dispose runs before _IsComplete is set, so it still removes the timer from
            // EventsService and clears OnEnd.
            Dispose();
            _IsComplete = true;
        }

        #region Overrides of Object

        public override void Dispose()
        {
            // _Disposed belongs to the base class. A second Dispose throws, and that includes
            // calling it after the timer has fired and disposed itself.
            if (_Disposed)
            {
                throw new IsDisposedException(
                    "This timed callback is already disposed, they are disposed automatically and do not require manual disposal");
            }
            _Disposed = true;
            OnEnd = null;
            if (_IsComplete)
            {
                return;
            }
            EventsService.RemoveTimedCallback(this);
        }

        #endregion

        public bool IsComplete()
        {
            return _IsComplete;
        }
    }
}
