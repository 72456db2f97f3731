using DevExpress.XtraBars;
using System.ComponentModel;

namespace EvroTro.PCM.Controls
{
	// Custom BarManager to standardize the BarButtonArrowWidth constant which
	// affects the size of the dropdown arrows on controls like
	// spin/up-down edits.

	public class MyBarManager : BarManager
	{
		public MyBarManager( IContainer container )
			: base( container )
		{
		}

		protected override void OnEndInit()
		{
			base.OnEndInit();
			UpdateArrowWidth();
		}

		public void UpdateArrowWidth()
		{
			DrawParameters.Constants.BarButtonArrowWidth = 17;
		}
	}
}
