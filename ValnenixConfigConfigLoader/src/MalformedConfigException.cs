/*
 * Marks a configuration whose hash check, XML parsing or schema validation failed; ConfigDecryptor
 * treats it, like CryptographicException, as a reason to retry with the preview key.
 */
using System;
using System.Runtime.Serialization;

namespace Valnenix.Config.ConfigLoader
{
    [Serializable]
    public class MalformedConfigException : Exception
    {
        public MalformedConfigException()
        {
        }

        public MalformedConfigException(string message) 
			: base(message)
        {
        }

        public MalformedConfigException(string message, Exception inner) 
			: base(message, inner)
        {
        }

        protected MalformedConfigException(SerializationInfo info, StreamingContext context)
        {
        }
    }
}
