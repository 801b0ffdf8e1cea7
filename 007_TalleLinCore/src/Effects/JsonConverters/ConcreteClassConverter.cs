/*
 * Converter that reads any value declared as TBase as the one concrete type TClass; for example,
 * IItemInfo values are read as FilterInfo. CanConvert still matches only TBase itself, never
 * TClass.
 */
using Common.Infrastructure.Extensions;
using TalleLin.Core.Effects.JsonConverters.Base;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleLin.Core.Effects.JsonConverters;

internal class ConcreteClassConverter<TClass, TBase> : BaseJsonConverter<TBase>
    where TClass : TBase
{
    public ConcreteClassConverter(params JsonConverter[] derivedClassConverters) : base(derivedClassConverters) { }

    public override bool CanConvert(Type objectType) => base.CanConvert(objectType);

    protected override TBase DeserializeObject(JObject jObject)
    {
        return (TBase)DeserializeObject<TClass>(jObject);
    }
}
