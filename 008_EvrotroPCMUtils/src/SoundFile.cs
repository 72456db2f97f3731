namespace EvroTro.PCM.Utils
{
	/// \brief Well-known sound file names.
	public class SoundFile
	{
		/// \brief Name that selects the default sound file.
		public const string Default = "default";
	}
}
