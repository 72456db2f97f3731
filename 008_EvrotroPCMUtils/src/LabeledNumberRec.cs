/*
 * Wraps a speed-dial entry as a name and number whose text form reads "Name - number", preferring
 * the parsed number's displayable form.
 */
using EvroTro.CAS.Api;
using EvroTro.PCM.Interop;
using PhoneNumbers = EvroTro.PCM.Interop.PhoneNumbers;
using EvroTro.CAS.Api.SpeedDial;

namespace EvroTro.PCM.Utils
{
    public class LabeledNumberRec : SpeedDialRec
    {
        public LabeledNumberRec(string strName, string strNumber) : base(strName, strNumber)
        {

        }

        /// <summary>
        /// Copies only the name and number from the given entry, and a null entry throws here.
        /// </summary>
        public LabeledNumberRec(SpeedDialRec casSpd): base(casSpd.Name, casSpd.PhoneNumber)
        {

        }

        public override string ToString()
        {
            PhoneNumbers.PhoneNumberObject phObj = PhoneNumbers.PhoneNumberObject.ParsePhoneNumber(PhoneNumber, false);
            // A null result means the number could not be parsed, so the raw PhoneNumber string is
            // shown unchanged instead.
            if (phObj != null)
            {
                return Name + " - " + phObj.Displayable;
            } 
            else
            {
                return Name + " - " + PhoneNumber;
            }
        }
    }
}
