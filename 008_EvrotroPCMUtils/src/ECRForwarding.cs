using System;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// Forwarding Types for Criteria Items
    /// </summary>
    [Flags] public enum ECRForwarding : int
    {
        /// <summary>
        /// Nothing is Allowed
        /// </summary>
        None                                = 0x00,
            
        // Internal VS (aa, vm, chk, pdl)
        /// <summary>
        /// Allow Forwarding to VMs
        /// </summary>
        AllowForwardToVM                    = 0x01,
        
        /// <summary>
        /// Allow Forwarding to Find-Me Nums
        /// </summary>
        AllowForwardToFindMe                = 0x02,
        
        /// <summary>
        /// Allow Forwarding to Internal SRK DNs not in the above categories
        /// </summary>
        AllowForwardToInternal              = 0x04,
        
        // External
        /// <summary>
        /// External Local
        /// </summary>
        AllowForwardToExternalLocal         = 0x08,
        /// <summary>
        /// External National (Non-local / NanP, non-mobile)
        /// </summary>
        AllowForwardToExternalNational      = 0x10,
        /// <summary>
        /// External NanP mobile
        /// </summary>
        AllowForwardToExternalNationalMobile = 0x20,
        /// <summary>
        /// External Non-NanP
        /// </summary>
        AllowForwardToExternalInternational = 0x40,
        /// <summary>
        /// All External Allowed
        /// </summary>
        AllowForwardToExternalAll           = 0x80

    } //ECRForwarding

}
