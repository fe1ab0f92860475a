// Stand-in for JsonFx's JsonReader (JsonFx.Json 1.x static form), handing on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
	public class JsonReader
	{
		public static T Deserialize<T>(string value)
		{
			return (T)Deserialize(value, typeof(T));
		}

		public static object Deserialize(string value, Type type)
		{
			JsonTextReader reader = new JsonTextReader(new StringReader(value));
			reader.DateParseHandling = DateParseHandling.None;
			return Read(JToken.ReadFrom(reader), type);
		}

		/// <summary>Untyped values come as JsonFx gives them: objects as Dictionary&lt;string,object&gt;, arrays as object[], whole numbers as int or long.</summary>
		static object Read(JToken token, Type type)
		{
			if (token.Type == JTokenType.Null)
				return null;
			if (type.IsArray)
			{
				JArray items = (JArray)token;
				Array array = Array.CreateInstance(type.GetElementType(), items.Count);
				for (int i = 0; i < items.Count; i++)
					array.SetValue(Read(items[i], type.GetElementType()), i);
				return array;
			}
			if (type == typeof(Dictionary<string, object>))
			{
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				foreach (JProperty property in ((JObject)token).Properties())
					dictionary[property.Name] = Read(property.Value, typeof(object));
				return dictionary;
			}
			if (type != typeof(object))
				return token.ToObject(type);
			switch (token.Type)
			{
			case JTokenType.Object:
				return Read(token, typeof(Dictionary<string, object>));
			case JTokenType.Array:
				return Read(token, typeof(object[]));
			case JTokenType.Integer:
				long number = token.Value<long>();
				return number >= int.MinValue && number <= int.MaxValue ? (object)(int)number : number;
			default:
				return ((JValue)token).Value;
			}
		}
	}
}
