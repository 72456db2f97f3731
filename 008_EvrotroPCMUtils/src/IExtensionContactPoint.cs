/*
 * Contract for an extension's contact point: it can be cloned and copied, and it holds a settable
 * presence state and takes feature flags.
 */
using System;

namespace EvroTro.PCM.Utils
{
    public interface IExtensionContactPoint : IContactPoint, ICloneable
    {
        CASPresence ExtensionPresenceState { get; set; }
        void SetFeatures(EvroTro.CAS.Definitions.FlagsFindFeatures eFeatures);
    }
}
