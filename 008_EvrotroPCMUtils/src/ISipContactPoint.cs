/*
 * Cloneable contact point that holds an IM presence, which can be set through the property or
 * through SetIMPresenceState.
 */
using System;

namespace EvroTro.PCM.Utils
{
    public interface ISipContactPoint : IContactPoint, ICloneable
    {
        IMPresenceState IMPresenceState { get; set; }
        void SetIMPresenceState(IMPresenceState p);
    }
}
