namespace EvroTro.PCM.Utils
{
   public enum TapiError : uint
   {
      // PCM Related TAPI-NCM errors.
      LINEERR_INUSE                        = 0x8000000F,
      LINEERR_INVALADDRESS                 = 0x80000010,
      LINEERR_INVALCALLSTATE               = 0x8000001C,
      LINEERR_RATEUNAVAIL                  = 0x8000004A,
      LINEERR_ADDRESSBLOCKED               = 0x80000053,
      STLINEERR_INVALPHONESTATE            = 0xC0000001,  // Line phone is not in correct state to perform requested operation.
      STLINEERR_OPERATIONUNAVAIL           = 0xC0000002,  // Requested operation is not available with current configuration.
      STLINEERR_INVALCALLSTATEPENDING      = 0xC0000003,  // Operation failed because an asynchronous operation is pending on the
                                                          // call, causing the call to be in an invalid state for this operation.
      STLINEERR_INVALIDTUPLEARRAY          = 0xC0000004,  // Invalid multiple tuple array passed to API as an input parameter.
      STLINEERR_INVALIDTUPLE               = 0xC0000005,  // Invalid tuple found in multiple tuple array passed into API.
      STLINEERR_NOCONFERENCE_VM            = 0xC0000006,  // Failed to start a conference because the second party is a voice mail. 
      STLINEERR_REQUEST_TIMEDOUT           = 0xC0000007,  // The CO call did not go thru (both ways).  The request timedout.
      STLINEERR_PSTN_ERROR                 = 0xC0000008,  // For some reason the PSTN endpoint considered an error.
      STLINEERR_INSUFFICIENT_MAKEME_PORTS  = 0xC0000009,  // Not enough mobility ports left on the system.
      STLINEERR_INSUFFICIENT_MAKEME_COST   = 0xC000000A,  // Not enough allowable mobility cost left for this user.
      STLINEERR_NO_MAKEME_CONF_DN          = 0xC000000B,  // The target cannot be joined to the conference because it is not a valid member of the conference domain.
      STLINEERR_CANT_CONF_BAA              = 0xC000000C,  // BAA or USER_BAA cannot be conferenced in. (Voice Mail conferences).
      STLINEERR_CANT_MONITOR_CONF_CALL     = 0xC000000D,  // Call monitoring cannot be initiated as a conference is in progress.
      STLINEERR_CANT_BARGE_INTO_CONF_CALL  = 0xC000000E,  // Cannot barge into a conferenced call.
      STLINEERR_CANT_WHISPER_COACH_CONF_CALL = 0xC000000F,  // Cannot silent coach a conferenced call.
      STLINEERR_MALICIOUS_CALL_TRACE_FAIL  = 0xC0000010,  // The MALICIOUS CALL TRACE failed. This could be not recording or error recording.
      STLINEERR_INSUFFICIENT_RESOURCES     = 0xC0000011,  // The call could not be saved because system resources were low.
      STPHONEERR_INVALPHONESTATE           = 0xD0000001,  // Phone device is not in correct state to perform requested operation.
      STPHONEERR_OPERATIONUNAVAIL          = 0xD0000002,  // Requested operation is not available with current configuration.
      STPHONEERR_DEVICEOFFLINE             = 0xD0000003,  // Cannot send a state change request to a device when it is offline.
      STPHONEERR_SMC_RUNNING_IN_BACKGROUND = 0xD0000004,  // Failed to send a request to a softphone because the SMC is
                                                          // operating in the background.
      STPHONEERR_CED_NOT_REGISTERED        = 0xD0000005,  // Failed to send a request because the CED is not registered.
      STPHONEERR_DEVICE_NOT_ON_VOIP        = 0xD0000006,  // Operation invalid since device is not associated with VoIP.
      E_TEL_CONFERENCE_ABORTED             = 0xF0000010,
      E_TEL_XFER_ABORTED                   = 0xF0000011,

      STPI_OUTOFMEMORY                     = 0xC12B1194,  // Out of memory.  Unable to create an object.
      STPI_HADANEXCEPTION                  = 0xC12B1195,  // Some operation caused a fault, the PCM service is catching them.
      STPI_CANTCREATETHREAD                 = 0xC12B1196,  // Cannot create a requested thread.
      STPI_CANTFINDCCOID                    = 0xC12B1197,  // A message passed in does not have a cco id.
      STPI_CANTFINDDN                       = 0xC12B1198,  // A message passed in does not have an associated dn.
      STPI_CANTFINDPORTID                   = 0xC12B1199,  // A message passed in did not have an associated port.
      STPI_NOTIMPLEMENTED                   = 0xC12B119A,  // A message passed in was not implemented.
      STPI_INTERNALERROR                    = 0xC12B119B,  // Exception happened somewhere that should not have happened.
      STPI_OUTOFHANDLES                     = 0xC12B119C,  // Handle tables are out of handles.
      STPI_UNKNOWNDEVICE                    = 0xC12B119D,  // Requested device was not registered.
      STPI_DEVICEIDTOOLARGE                 = 0xC12B119E,  // The device ID cannot be stored in an int with room for the type markers.
      STPI_UNSUPPORTEDFORMAT                = 0xC12B119F,  // The entity is in an unsupported format.
      STPI_DEVICENOTREADY                   = 0xC12B11A0,  // The SCS device is not ready to be controlled for some reason.
      STPI_OUTOFINSTANCEIDS                 = 0xC12B11A1,  // The instance id generator has run out of id values.
      STPI_OBSOLETEHANDLE                   = 0xC12B11A2,  // The handle passed in is out of date. It's id was incremented.
      STPI_DATABASENOTREADY                 = 0xC12B11A3,  // The backend signalled that is not ready to serve up config data.
      STPI_INVALID_DEVCAPS                  = 0xC12B11A4   // The device capability bit array is invalid.
   }
}
