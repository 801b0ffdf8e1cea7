using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Dynamic.Core.CustomTypeProviders;

namespace Common.Infrastructure.Extensions
{
    public static class QueryableExtensions
    {
        /// <summary>
        /// True when the text predicate (a dynamic LINQ expression over "it") holds for every
        /// item of the query.
        /// </summary>
        public static bool QueryAll<T>(this IQueryable<T> query, string predicate)
        {
            var config = new ParsingConfig { CustomTypeProvider = new ItemTypeProvider(typeof(T)) };
            return query.All(config, predicate);
        }

        /// <summary>
        /// Lets a predicate call the methods of the queried item's type and of the types its
        /// indexer gives.
        /// </summary>
        private sealed class ItemTypeProvider : DefaultDynamicLinqCustomTypeProvider
        {
            private readonly HashSet<Type> _types;

            public ItemTypeProvider(Type itemType)
                : base(ParsingConfig.Default)
            {
                _types = new HashSet<Type> { itemType };
                foreach (Type argument in itemType.GetGenericArguments())
                {
                    _types.Add(argument);
                    _types.UnionWith(argument.GetInterfaces());
                }
            }

            public override HashSet<Type> GetCustomTypes()
            {
                var types = new HashSet<Type>(base.GetCustomTypes());
                types.UnionWith(_types);
                return types;
            }
        }
    }
}
