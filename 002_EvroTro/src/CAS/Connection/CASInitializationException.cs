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
            // The result is read back from info, so a deserialized instance reports the original result.
            m_eResult = (CASInitializationResult)info.GetValue("CASInitializationResult", typeof(CASInitializationResult));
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
        /// Writes the base Exception data and stores m_eResult.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("CASInitializationResult", m_eResult, typeof(CASInitializationResult));
        }
    }
}
