/*
 * Abstract base for area ambience controllers: an Enabled flag that defaults to true, plus an Init
 * hook that each subclass must implement.
 */
#region

using System;
using Kraken.Core;
using Kraken.Core.GameLogic;

#endregion

namespace CS.Core.GameClasses.Objects.Areas
{
    internal abstract class AmbientController : GameObject
    {
        public bool Enabled = true;

        protected AmbientController()
            : base(true)
        {
        }

        public abstract void Init();
    }
}
