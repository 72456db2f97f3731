namespace EvroTro.PCM.Utils
{
   public enum PCMAction
   {
      None = 0,
      Default = 1,                                   // 1 Call made using the preferred method (either call forwarding or direct dialing).
      DefaultDispatchVoice = 2,
      DefaultDispatchIM = 3,
      MakeCall = 4,                                  // 4 Call a contact using direct dial.
      MakeVideoCall = 5,
      MakeCallToMailbox = 6,                         // 6 Calls a users mailbox
      IntercomPage = 7,                              // 7 Place an intercom call to contact.
      WhisperPage = 8,                               // 8 Page (intercom co-ax) a user and whisper (to them).
      SilentMonitor = 9,                             // 9 Silently monitor a users call.
      BargeIn = 10,                                  // 10 Join a monitored call.
      BargeIntoMonitored = 11,                       // 11 Join a monitored call.
      Pickup = 12,                                   // 12 Pickup call.
      Unpark = 13,                                   // 13 Unpark call.
      PickupOrUnpark = 14,                           // 14 Pickup or Unpark Call.
      Answer = 15,                                   // 15 Answer an incoming call.
      ToVM = 16,                                     // 16 Send an incoming call to voicemail.
      ToAA = 17,                                     // 17 Send an incoming call to the active afterhours routing.
      Park = 18,                                     // 18 Park the current connected call.
      ParkAndPage = 19,                              // 19 Park the current call and page an extension.
      Hold = 20,                                     // 20 Place call on hold.
      HangUp = 21,                                   // 21 Drop the current call.
      EditNote = 22,                                 // 22 Pull up the dialog for editing a note.
      ShowProps = 23,                                // 23 Show the properties browser for the object.
      SendDigits = 24,                               // 24 Send DTMF digits during the call.
      ShareDocs = 25,                                // 25 Initiate a shared documents session.
      CentrexFlash = 26,                             // 26 Causes the line to go onhook/offhook.
      IM = 27,                                       // 27 Initiates an instant message.
      Email = 28,                                    // 28 Send an email.
      TransferBlind = 29,                            // 29 Initiate a blind transfer.
      TransferConsult = 30,                          // 30 Initiate a consult transfer, which performs a consult transfer while a call is active, no matter the state of the instrument.
      TransferIntercom = 31,                         // 31 Intercom the target of the transfer.
      TransferWhisperPage = 32,                      // 32 Whisper page the target of the transfer.
      TransferToMailbox = 33,                        // 33 Transfer call to a user's mailbox.
      ConferenceBlind = 34,                          // 34 Initiate a blind conference.
      ConferenceConsult = 35,                        // 35 Initiate a consult conference.
      ConferenceIntercom = 36,                       // 36 Call the target of the conference.
      QMon = 37,                                     // 37 Monitor a queue.
      AMon = 38,                                     // 38 Monitor an agent.
      Record = 39,                                   // 39 Start recording the current call.
      StopRecord = 40,                               // 40 Stop recording the current call.
      OverheadPage = 41,                             // 41 Page someone via the overhead page loudspeakers.
      PickupNightBell = 42,                          // 42 Answer a night bell call.
      MuteCall = 43,                                 // 43 Mutes the call.
      UnmuteCall = 44,                               // 44 Unmutes the call.
      ParkAndIntercom = 45,                          // 45 Parks a call and Intercoms the target (same as park & page)
      MakeHotlineCall = 46,                          // 46 Hotline an extension
      SilentCoach = 47,
      SilentCoachOnCall = 48,
      SilentMonOnCall = 49,
      MakeHotlineIntercomCall = 50,                  // 50 Hotline this DN and target receives an intercom page
      SilentCoachConsult = 51,
      SilentCoachResume = 52,
      AddContact = 53,                               // 53 Add a contact.
      CallMove = 54,                                 // 54 Move a remote phone's call to local extension
      CompleteConference = 55,
      ContinueCallAction = 56,
      MutePhone = 57,                                // 57 Mute the speaker of the phone
      UnmutePhone = 58,                              // 58 Unmute the speaker of the phone
      SetAccountCode = 59,
      SetCallNote = 60,
      SetVideoDeviceCaps = 61,
      SendVideoAccept = 62,
      SendVideoRequest = 63,
      SendVideoReject = 64,
      SendVideoTerminate = 65,
      QueryVideoDeviceCaps = 66,
      CancelGuidedConfTransfer = 67,
      RequestFullVideoUpdate = 68,
      CompleteTransfer = 69,                         // 69 Completes consult transfer
      RetrieveBCACall = 70,

      // The names that callers of other versions give these values.
      Unspecified = None,
      Autodetect = Default,
      Call = MakeCall,
      VideoCall = MakeVideoCall,
      SendMail = Email,
      Monitor = SilentMonitor,

      // Names of other versions for actions this version lacks.
      SendSMS = 71,
      SendFax = 72,
      IMMonitor = 73
   }
}
