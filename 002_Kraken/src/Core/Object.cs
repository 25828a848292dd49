/*
 * Base class for engine objects: when GameCore.Debug is set, the constructor and finalizer report
 * the runtime type to AllocationWatcher on creation and on collection. Subclasses implement
 * Dispose and set _Disposed, which IsDisposed returns.
 */
using System;
using Kraken.Core.Debugging;
using Kraken.Core.GameLogic;
using Kraken.Core.Interfaces;

namespace Kraken.Core
{
    public abstract class Object : Interfaces.IDisposable, System.IDisposable
    {
        protected bool _Disposed;

        protected Object()
        {
            if (GameCore.Debug)
            {
                AllocationWatcher.RegisterObject(GetType());
            }
        }
        public abstract void Dispose();

        public virtual bool IsDisposed()
        {
            return _Disposed;
        }

        ~Object()
        {
            if (GameCore.Debug)
            {
                AllocationWatcher.UnRegisterObject(GetType());
            }
        }
    }
}
