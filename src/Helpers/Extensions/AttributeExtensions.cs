using System.Reflection;

namespace Jetty_Mobile.Helpers.Extensions
{
    public static class AttributeExtensions
    {
        /// <summary>
        /// Gets the attribute value. If a property doesn't exist Null will be returned.
        /// Note cast as your type!!!.
        /// </summary>
        /// <typeparam name="TValue"></typeparam>
        /// <typeparam name="TAttribute"></typeparam>
        /// <param name="input"></param>
        /// <returns>The attribute value.</returns>
        public static TValue GetAttributeValue<TValue, TAttribute>(this object input) where TAttribute : Attribute
        {
            var result = default(TValue);

            try
            {
                var customAttributes = input.GetType().GetTypeInfo().CustomAttributes;

                if (customAttributes != null || customAttributes.Count() == 0)
                {
                    // Find the CustomAttribute you're looking for
                    foreach (var attributeData in customAttributes)
                    {
                        if (attributeData.AttributeType == typeof(TAttribute))
                        {
                            // This is the CustomAttribute we're looking for
                            result = (TValue)(dynamic)attributeData.ConstructorArguments[0].Value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }

            return result;
        }
    }
}
