/*
 * Replaces each {SYMBOL} placeholder in a message with the value from the symbol resolver that the
 * container resolves under that placeholder's text. The extractor finds and validates the
 * placeholders first.
 */
using DependencyInjection = Valnenix.PowerControls.IocTools.DependencyInjection;
using Valnenix.BrandSpecificServices.SymbolResolving;
using Valnenix.PowerControls.IocTools;

namespace Valnenix.BrandSpecificServices.Logging
{
    public class MessageFormatter : IMessageFormatter
    {
        private readonly ISymbolExtractor _symbolExtractor;

        public MessageFormatter(ISymbolExtractor symbolExtractor)
        {
            _symbolExtractor = symbolExtractor;
        }

        public string FormatMessage(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return string.Empty;
            }

            string formattedMessage = message;
            // The extractor throws for any placeholder that is not a Symbol name, so one unknown
            // placeholder fails the whole call before anything is resolved.
            var symbols = _symbolExtractor.ExtractSymbols(message);
            foreach (var placeholder in symbols)
            {
                var symbolResolver = DependencyInjection.Container.Instance.Resolve<ISymbolResolver>(placeholder);
                // Replace swaps every occurrence, so "{FILER_IP} and {FILER_IP}" is fully done by
                // the first pass. A null resolved value removes the placeholder.
                formattedMessage =
                    formattedMessage.Replace("{" + placeholder + "}", symbolResolver.Resolve());
            }
            return formattedMessage;
        }
    }
}
