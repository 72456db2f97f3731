using System;

namespace EvroTro.PCM.Utils
{
	/// <summary>
	/// IContactPoint implemented by ContactPoint in EvroTro.MQSoftPhone and
	/// 
	/// Known implementors of this interface:
	///   EvroTro.PCM.Utils.ContactPhoneNumber
	///   EvroTro.MQSoftPhone.ContactPoint
	/// </summary>
	public interface IContactPoint : ICloneable
	{
		/// <summary>
		/// Get the type of the information of the contact including External/Internal phone number, SIP-address
		/// or E-mail address.
		/// </summary>
		ContactPointType ContactPointType { get;}
		/// <summary>
		/// Get the information of the contact, including External/Internal
		/// phone number, SIP-address, or E-mail address.
		/// </summary>
		string Address {get;}
		/// <summary>
		/// Get the name of the contact. Name of the contact could be same with label
		/// if no label provided.
		/// </summary>
		string Name {get;}
		/// <summary>
		/// Get the label for the contact information.  That is,
		/// if the contact information is a phone number, label can
		/// be "Home", "Office", if the contact information is an e-mail
		/// address, the label could be "Primary", etc.
		/// </summary>
		string Label { get;}
		/// <summary>
		/// Whether to use the field as the primary field (ie. Home phone number)
		/// </summary>
		EvroTro.CAS.Definitions.FieldPriorityEnum FieldPriority { get;}
		/// <summary>
		/// Indicates whether the contact point description data is a record
		/// that can be modified.
		/// </summary>
		EvroTro.CAS.Definitions.FlagsFindFeatures Features { get;}
	}//IContactPoint interface
}
