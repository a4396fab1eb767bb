// Stand-in for the JSONObject class (global namespace) of the "JSON Object" Unity asset: a JSON
// tree with fields kept in order (keys/list), read and printed with Newtonsoft.Json. ToString and
// Print give JSON text, so a string prints with its quotes; str is a string's own text.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public List<JSONObject> list;   // values of an object or array
    public List<string> keys;       // names of an object's fields
    public string str;              // a string's text
    object value;                   // a number (long or double) or a bool

    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.OBJECT || t == Type.ARRAY) list = new List<JSONObject>();
        if (t == Type.OBJECT) keys = new List<string>();
    }

    public JSONObject(int i) { type = Type.NUMBER; value = (long)i; }

    public JSONObject(Dictionary<string, JSONObject> dic) : this(Type.OBJECT)
    {
        foreach (KeyValuePair<string, JSONObject> kv in dic) { keys.Add(kv.Key); list.Add(kv.Value); }
    }

    // Text that is not JSON gives a NULL object.
    public JSONObject(string json)
    {
        if (string.IsNullOrEmpty(json)) return;
        try
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                Read(JToken.ReadFrom(reader));
        }
        catch (JsonException) { }
    }

    JSONObject(JToken t) { Read(t); }

    void Read(JToken t)
    {
        switch (t.Type)
        {
            case JTokenType.Object:
                type = Type.OBJECT; list = new List<JSONObject>(); keys = new List<string>();
                foreach (JProperty p in ((JObject)t).Properties()) { keys.Add(p.Name); list.Add(new JSONObject(p.Value)); }
                break;
            case JTokenType.Array:
                type = Type.ARRAY; list = new List<JSONObject>();
                foreach (JToken v in (JArray)t) list.Add(new JSONObject(v));
                break;
            case JTokenType.String: type = Type.STRING; str = (string)t; break;
            case JTokenType.Integer:
            case JTokenType.Float: type = Type.NUMBER; value = ((JValue)t).Value; break;
            case JTokenType.Boolean: type = Type.BOOL; value = (bool)t; break;
        }
    }

    public int Count => list == null ? 0 : list.Count;

    public JSONObject GetField(string name)
    {
        int i = keys == null ? -1 : keys.IndexOf(name);
        return i < 0 ? null : list[i];
    }

    public JSONObject this[string name] => GetField(name);

    public JSONObject this[int index] => list[index];

    public void AddField(string name, int val) { keys.Add(name); list.Add(new JSONObject(val)); }

    public string Print(bool pretty = false)
    {
        var sw = new StringWriter(CultureInfo.InvariantCulture);
        using (var w = new JsonTextWriter(sw) { Formatting = pretty ? Formatting.Indented : Formatting.None }) Write(w);
        return sw.ToString();
    }

    public override string ToString() => Print();

    void Write(JsonWriter w)
    {
        switch (type)
        {
            case Type.OBJECT:
                w.WriteStartObject();
                for (int i = 0; i < list.Count; i++) { w.WritePropertyName(keys[i]); list[i].Write(w); }
                w.WriteEndObject();
                break;
            case Type.ARRAY:
                w.WriteStartArray();
                foreach (JSONObject v in list) v.Write(w);
                w.WriteEndArray();
                break;
            case Type.STRING: w.WriteValue(str); break;
            case Type.NUMBER:
            case Type.BOOL: w.WriteValue(value); break;
            default: w.WriteNull(); break;
        }
    }
}
