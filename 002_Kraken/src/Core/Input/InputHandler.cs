/*
 * Base for the per-platform input source that InputManager creates, updates, asks for pressed keys
 * and disposes.
 */
using System.Collections.Generic;

namespace Kraken.Core.Input
{
    internal abstract class InputHandler : System.IDisposable
    {
        public abstract void Dispose();

        internal abstract List<Keyboard.Key> GetPressedKeys ();

        internal abstract void Update ();
    }
}
