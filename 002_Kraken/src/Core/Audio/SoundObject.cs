using Kraken.Core.ErrorManagement;

namespace Kraken.Core.Audio
{
    /// <summary>
    /// A Base Class for sound to inherit from
    /// </summary>
    public abstract class SoundObject : Object
    {
        /// <summary>
        /// Protected so only subclasses are created, through the type from GetSoundObjectType.
        /// </summary>
        protected SoundObject() {}
    }
}
