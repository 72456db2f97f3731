using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace EvroTro.PCM.Controls {
	/// <summary>
	/// RepositoryItem class for the PhoneNumberPicker editor.
	/// </summary>
	[UserRepositoryItem("RegisterCustomEdit")]
	public class RepositoryItemPhoneNumberPicker : RepositoryItemTextEdit {
		/// <summary>
		/// The editor name
		/// </summary>
		public const string EditorName = "PhoneNumberPicker";

		/// <summary>
		/// Returns the name of the editor, by which it can be created 
		/// using the RepositoryItemPhoneNumberPicker.CreateEditor method.
		/// </summary>
		public override string EditorTypeName {
			get { return EditorName; }
		}

		/// <summary>
		/// RepositoryItemPhoneNumberPicker constructor.
		/// </summary>
		static RepositoryItemPhoneNumberPicker() {
			RegisterCustomEdit();
		}
        
		/// <summary>
		/// Registers the custom editor.
		/// </summary>
		public static void RegisterCustomEdit() {
			EditorRegistrationInfo.Default.Editors.Add(new EditorClassInfo(EditorName, typeof(PhoneNumberPicker), typeof(RepositoryItemPhoneNumberPicker),
				typeof(DevExpress.XtraEditors.ViewInfo.TextEditViewInfo), new DevExpress.XtraEditors.Drawing.TextEditPainter(), true));
		}
		/// <summary>
		/// RepositoryItemPhoneNumberPicker constructor.
		/// </summary>
		public RepositoryItemPhoneNumberPicker()
		{
		}
		/// <summary>
		/// This property indicates where the repository item is registered.
		/// It could be used to identify the repository item's origin.
		/// </summary>
		public string UserRepositoryItem {
			get { return "RegisterCustomEdit"; }
		}
        
		/// <summary>
		/// Copies the settings of a specified repository item.
		/// </summary>
		/// <param name="item">A RepositoryItemPhoneNumberPicker object, whose settings should be copied.</param>
		public override void Assign(RepositoryItem item) {
			BeginUpdate();
			try {
				base.Assign(item);
				if (!(item is RepositoryItemPhoneNumberPicker))
					return;
			} finally {
				EndUpdate();
			}
		}
	}
}
