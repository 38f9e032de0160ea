namespace Valnenix.Help.HelpProvider
{
    /// <summary>
    /// Shows the program's help on a topic.
    /// </summary>
    public interface IHelpProvider
    {
        /// <summary>
        /// Shows the page of the topic with this id.
        /// </summary>
        /// <exception cref="Exceptions.HelpTopicNotFoundException">The topic has no page.</exception>
        void ShowHelpTopic(int topicId);
    }
}
