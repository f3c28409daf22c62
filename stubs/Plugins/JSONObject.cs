// Replacement for the outside JSONObject class: the members the scripts call, parsing handed on to LitJson.
// Text that is no JSON (such as "NG") never throws: Count is -1 and IsNull is true.
using System.Collections.Generic;
using LitJson;

public class JSONObject
{
	readonly JsonData data;
	readonly bool valid;

	public JSONObject(string text) : this(text, -2, false, false) { }
	public JSONObject(string text, int maxDepth, bool storeExcess, bool strict)
	{
		try { data = JsonMapper.ToObject(text); valid = true; }
		catch (System.Exception) { valid = false; }
	}
	JSONObject(JsonData d) { data = d; valid = true; }

	public bool IsNull => !valid || data == null;
	public int Count => !valid ? -1 : data != null && (data.IsArray || data.IsObject) ? data.Count : 0;
	public JSONObject this[int index] => data != null && data.IsArray && index >= 0 && index < data.Count ? new JSONObject(data[index]) : null;
	public JSONObject GetField(string name) => data != null && data.IsObject && data.ContainsKey(name) ? new JSONObject(data[name]) : null;
	public float n => data == null ? 0 : data.IsInt ? (int)data : data.IsLong ? (long)data : data.IsDouble ? (float)(double)data : 0;
	public string str => data != null && data.IsString ? (string)data : null;

	public Dictionary<string, string> ToDictionary()
	{
		var d = new Dictionary<string, string>();
		if (data != null && data.IsObject)
			foreach (var key in data.Keys) d[key] = data[key] == null ? null : data[key].IsString ? (string)data[key] : data[key].ToJson();
		return d;
	}

	public override string ToString() => !valid ? "null" : data == null ? "null" : data.ToJson();
}
