/*
 * A Json.NET converter that reads any JSON value as the concrete type named by its type parameter.
 * This lets a property declared as a base or interface type be filled. CanConvert accepts every
 * type, and writing hands the value back to the serializer.
 */
using System;
using Newtonsoft.Json;

namespace GurLoader.Preferences
{
    public class RegistrationTokenContextConverter<TDefaultRegistrationTokenContext> : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return serializer.Deserialize<TDefaultRegistrationTokenContext>(reader);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}
