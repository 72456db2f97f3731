

namespace EvroTro.PCM.Utils
{
	#region CallHandlingModeChangeEventArgs class
	/**
		<summary>
			Information about a CallHandlingMode that is provided when a change notification is delivered.
			<para/>Pair this with its corresponding delegate, CallHandlingModeChangeEventHandler, and 
			_extension.Extension.CallHandlingModeChanged.
		</summary>
		<seealso cref="CallHandlingModeChangeEventHandler"/>
		<seealso cref="_extension.Extension.CallHandlingModeChanged"/>
	*/
    public class CallHandlingModeChangeEventArgs : CHMBaseChangeEventArgs
    {
		private CallHandlingMode			m_eMode;

		/// <summary> The new CallHandlingMode associated with this event. </summary>
        public CallHandlingMode CallHandlingMode
        {
            get
            {
                return( this.m_eMode );
            }
        }
        
		/**
			<summary>
				The constructor.
				<para/>
				For information about all parameters, see the base class CHMBaseChangeEventArgs instead.
			</summary>
		 */
        public CallHandlingModeChangeEventArgs( string sUser, CallHandlingMode eMode, string sDescr, string sNote, bool bFwdAlways)
			: base( sUser, sDescr, sNote, bFwdAlways )
        {
			m_eMode = eMode;
        }
    }
	#endregion
}
