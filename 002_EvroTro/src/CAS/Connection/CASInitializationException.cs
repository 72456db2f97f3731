/*
 * Defines an exception that carries a CASInitializationResult, and builds its Message from that
 * result instead of from text passed to the base Exception.
 */
namespace EvroTro.CAS.Connection
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class CASInitializationException : Exception
    {
        private CASInitializationResult m_eResult;

        protected CASInitializationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The result is not read from info, so a deserialized instance always reports Success
            // and the "allowed" message.
            m_eResult = CASInitializationResult.Success;
        }

        public CASInitializationException(CASInitializationResult result)
        {
            m_eResult = result;
        }

        public CASInitializationResult CASInitializationResult
        {
            get
            {
                return m_eResult;
            }
        }

        public override string Message
        {
            get
            {
                // Success gives a fixed message, and any other value appends the enum's ToString
                // name.
                if (m_eResult == CASInitializationResult.Success)
                {
                    return "CAS Initialization is allowed";
                }
                else
                {
                    return "Unable to initialize CAS Connection: " + m_eResult.ToString();
                }
            }
        }

        /// <summary>
        /// Writes only the base Exception data, and m_eResult is not stored.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
