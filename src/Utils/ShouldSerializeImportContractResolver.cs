/*
 * Makes Json.NET skip a property P whenever the object has a public field named _ShouldSerializeP
 * whose value is not boolean true. Properties without such a field are written, and members whose
 * names start with _ShouldSerialize are never written.
 */
using System;
using System.Reflection;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JalviLor.Utils;

// Rozbaluje plná data. Používá se na extension dialogAktivita, plnění dat na extension stránce, kdy chceme komplet data.
public class ShouldSerializeImportContractResolver : DefaultContractResolver
{
    public static readonly ShouldSerializeImportContractResolver Instance = new ShouldSerializeImportContractResolver();

    protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
    {
        var property = base.CreateProperty(member, memberSerialization);

        property.ShouldSerialize =
            instance =>
            {
                if (property.PropertyName.StartsWith("_ShouldSerialize"))
                {
                    return false;
                }

                // Built from the JSON property name, so a property renamed for JSON needs a field
                // matching the new name.
                var fieldName = $"_ShouldSerialize{property.PropertyName}";

                var field = instance.GetType().GetField(fieldName);
                if (field == null)
                {
                    return true;
                }

                var value = field.GetValue(instance);

                if (value is bool b
                    && b == true)
                {
                    return true;
                }

                return false;
            };

        return property;
    }
}
