using System.Linq;
using System.Reflection;

namespace Common.Infrastructure.Helpers
{
    public static class AttributeHelper
    {
        /// <summary>
        /// The first attribute of type T on any of the providers (e.g. an enum value's members);
        /// null when none carries one.
        /// </summary>
        public static T GetAttribute<T>(ICustomAttributeProvider[] providers) where T : class
        {
            return providers?
                .SelectMany(provider => provider.GetCustomAttributes(typeof(T), false))
                .OfType<T>()
                .FirstOrDefault();
        }
    }
}
