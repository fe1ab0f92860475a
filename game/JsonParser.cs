/*
 * Static helpers over JsonFx: serialize any object to a JSON string, and parse a JSON string into
 * a string-keyed dictionary or an array of them, with object or string values. dickeyLogView logs
 * each key of a dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;


public class JsonParser
{
	public JsonParser()
	{

	}

	//json object -> json string
	public static string jsonWriter(object ob) 
	{
		return JsonFx.Json.JsonWriter.Serialize(ob);
	}

	// json string convert to object dictionary
	public static Dictionary<string,object> jsonReader(string jsonString)
	{
		// Uses an as cast, so a result that is not a Dictionary<string, object> comes back as null
		// instead of throwing.
		return JsonReader.Deserialize(jsonString, typeof(Dictionary<string, object>)) as Dictionary<string,object>;
	}

	//json string -> Dictionary<string, string>
	public static Dictionary<string, string> jsonStringReader(string jsonString)
	{
		return JsonReader.Deserialize<Dictionary<string, string>>(jsonString);
	}

	public static Dictionary<string, object>[] jsonArrayReader(string jsonString)
	{
		return JsonReader.Deserialize<Dictionary<string, object>[]>(jsonString);
	}

	public static Dictionary<string, string>[] jsonArrayStringReader(string jsonString)
	{
		return JsonReader.Deserialize<Dictionary<string, string>[]>(jsonString);
	}

	public static void dickeyLogView(Dictionary<string,object> dic)
	{
		Dictionary<string, object>.KeyCollection keys = dic.Keys ;

		foreach(string key in keys)
		{
			Debug.Log(key);
		}

	}
}
