/*
 * Thrown by HtmlHelpProvider when a topic's page file is absent, carrying the topic id and the
 * full path it looked for.
 */
using System;
using System.Runtime.Serialization;

namespace Valnenix.Help.HelpProvider.Exceptions
{
    /// <summary>
    /// The help has no page for the topic asked for.
    /// </summary>
    [Serializable]
    public class HelpTopicNotFoundException : Exception
    {
        public HelpTopicNotFoundException(int topicId, string pagePath)
            : base(string.Format("No help page for topic {0}: {1}", topicId, pagePath))
        {
            TopicId = topicId;
            PagePath = pagePath;
        }

        /// <summary>
        /// TopicId and PagePath are not restored here, so a deserialized copy has 0 and null.
        /// </summary>
        protected HelpTopicNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public int TopicId { get; private set; }

        public string PagePath { get; private set; }
    }
}
