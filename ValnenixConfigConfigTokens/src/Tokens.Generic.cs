/*
 * Reads token values from an object by reflection and returns each one as a property name and
 * value pair. GatherPropsWithGivenType picks the properties, and GatherTokenPairs reads and
 * converts each one. TryChangeType falls back to default(TTokenValue) when a value is null or
 * cannot be converted. Each GetTokens call reflects again, so it sees the instance's current
 * values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Valnenix.Config.ConfigTokens
{
    public class Tokens<TTokenClass, TTokenValue> where TTokenValue : IEquatable<TTokenValue>
    {
        private readonly TTokenClass instanceOfClassWithTokens;

        public Tokens(TTokenClass classWithTokens)
        {
            instanceOfClassWithTokens = classWithTokens;
        }

        public IList<TokenNameValuePair<TTokenValue>> GetTokens()
        {
            return GatherTokenPairs();
        }

        private IList<TokenNameValuePair<TTokenValue>> GatherTokenPairs()
        {
            IList<TokenNameValuePair<TTokenValue>> retVal = new List<TokenNameValuePair<TTokenValue>>();

            // Pairs come out in whatever order reflection reports the properties.
            foreach (PropertyInfo property in GatherPropsWithGivenType())
            {
                object value = property.GetValue(instanceOfClassWithTokens, null);

                TTokenValue preChangedTypeValue;
                // A null or unconvertible value still produces a pair, holding
                // default(TTokenValue) rather than being skipped.
                TTokenValue tokenValue = TryChangeType(value, out preChangedTypeValue) ? preChangedTypeValue : default(TTokenValue);

                var nameValuePair = new TokenNameValuePair<TTokenValue>(property.Name, tokenValue);

                retVal.Add(nameValuePair);
            }

            return retVal;
        }

        private IEnumerable<PropertyInfo> GatherPropsWithGivenType()
        {
            // Matching is by full type name, so for int a property of type int? is skipped,
            // because Nullable<int> has a different full name.
            string propType = typeof (TTokenValue).FullName;
            return instanceOfClassWithTokens.GetType().GetProperties().Where(x => x.PropertyType.FullName == propType);
        }

        private bool TryChangeType<TType>(object value, out TType retValue)
        {
            bool retValueSet = false;
            retValue = default(TType);

            if (value != null)
            {
                // Since properties are already filtered by type, this branch normally applies, and
                // the TypeConverter path is only a fallback.
                if (value is TType)
                {
                    retValue = (TType) value;
                    retValueSet = true;
                }
                else
                {
                    TypeConverter tc = TypeDescriptor.GetConverter(typeof (TType));
                    if (tc.CanConvertFrom(value.GetType()))
                    {
                        retValue = (TType) tc.ConvertFrom(value);
                        retValueSet = true;
                    }
                }
            }

            return retValueSet;
        }
    }
}
