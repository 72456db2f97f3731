/*
 * Two thin subclasses each pass a fixed contact-point type and the caller's string unchanged to
 * the OneOffContactPoint base constructor.
 */
namespace EvroTro.PCM.Utils
{
    public class OneOffSipContactPoint : OneOffContactPoint
    {
        public OneOffSipContactPoint(string s) : base(ContactPointType.Sip, s) { }
    }

    public class EmailContactPoint : OneOffContactPoint
    {
        public EmailContactPoint(string s) : base(ContactPointType.Email, s) { }
    }
}
