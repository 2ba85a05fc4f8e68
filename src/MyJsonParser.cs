/*
 * Reads and writes JSON with Json.NET and deserializes GameItem values by type: JsonItemConverter
 * picks a concrete GameItem subclass from each object's typeID, and the base converter then fills
 * that instance from the same JSON. ReadJson and ParseJson pass the converter, while WriteJson
 * serializes with default settings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;

public class MyJsonParser
{
    /// <summary>
    /// A converter for types whose concrete class depends on the JSON content; CanConvert accepts T
    /// and any subtype of it.
    /// </summary>
    public abstract class JsonCreationConverter<T> : JsonConverter
    {
        protected abstract T Create(Type objectType, JObject jsonObject);

        public override bool CanConvert(Type objectType)
        {
            return typeof(T).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// The whole object is buffered into a JObject so that Create can inspect its fields and
        /// Populate can then read them again.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Load JObject from stream
            JObject jsonObject = JObject.Load(reader);

            // Create target object based on JObject
            T target = Create(objectType, jsonObject);

            // Populate the object properties
            serializer.Populate(jsonObject.CreateReader(), target);

            return target;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }

    public class JsonItemConverter : JsonCreationConverter<GameItem>
    {
        protected override GameItem Create(Type objectType, JObject jsonObject)
        {
            // Example: {"typeID": "02"} yields a HintButterflyItem. The value is compared as a
            // string, so "2" matches no case, and any value not listed gives null.
            string typeid = jsonObject["typeID"].ToString();

            switch (typeid)
            {
                case "00":
                    return new PrecellItem();
                case "01":
                    return new NormalButterfly();
                case "02":
                    return new HintButterflyItem();
                case "03":
                    return new MoveButterfly();
                case "04":
                    return new CoinButterfly();
            }

            return null;
        }
    }

    static public void WriteJson(object t, string file)
    {
        var serializer = new JsonSerializer();

        // StreamWriter creates the file or overwrites an existing one.
        using (StreamWriter sw = new StreamWriter(file))
        using (JsonWriter writer = new JsonTextWriter(sw))
        {
            serializer.Serialize(writer, t);
        }
    }

    static public void ReadJson<T>(string file, out T obj)
    {
        var serializer = new JsonSerializer();

        using (StreamReader sr = new StreamReader(file))
        {
            string jsonContent = sr.ReadToEnd();
            obj = JsonConvert.DeserializeObject<T>(jsonContent, new JsonItemConverter());
        }
    }

    static public void ParseJson<T>(string text, out T obj)
    {
        obj = JsonConvert.DeserializeObject<T>(text, new JsonItemConverter());
    }
}
