/*
 * A mutable tree of JSON values in which each node has a type tag and keeps its payload in one
 * slot: a float, a bool, a string, or a list or dictionary that is created only when first used.
 * Trees are built from MiniJSON's deserialized objects through the recursive object constructor,
 * or by hand with Add and AddField, which turn a NULL node into an ARRAY or OBJECT the first time
 * they are called. Print walks the tree to write JSON text, while ToString gives bare text for
 * scalar values.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;


namespace Utility
{
    public class JSONObject
    {
        public JSONObject()
        {
        }

        /// <summary>
        /// Parses the text with MiniJSON and passes the result to the object constructor, so any
        /// value it does not recognize becomes an empty OBJECT.
        /// </summary>
        public JSONObject(string jsonStr)
            : this(MiniJSON.Json.Deserialize(jsonStr))
        {
        }

        public JSONObject(object obj)
        {
            // Every integer and floating type is stored as a float, so large integers are rounded:
            // the long 16777217 is stored as 16777216.
            if (obj is int ||
                obj is float ||
                obj is double ||
                obj is long ||
                obj is byte ||
                obj is short ||
                obj is uint ||
                obj is sbyte ||
                obj is ushort ||
                obj is ulong)
            {
                type = JSONObject.Type.NUMBER;
                f = Convert.ToSingle(obj);
            }
            else if (obj is string)
            {
                type = JSONObject.Type.STRING;
                str = obj as string;
            }
            else if (obj is bool)
            {
                type = JSONObject.Type.BOOL;
                b = (bool)obj;
            }
            else if (obj is List<object>)
            {
                type = JSONObject.Type.ARRAY;
                var objList = obj as List<object>;
                foreach (var element in objList)
                {
                    var json = new JSONObject(element);
                    list.Add(json);
                }
            }
            else
            {
                // Anything not matched above ends up here, including null, so a JSON null becomes
                // an empty OBJECT node rather than a NULL one.
                type = JSONObject.Type.OBJECT;
                var objDic = obj as Dictionary<string, object>;
                if (objDic == null)
                    return;

                foreach (var kv in objDic)
                {
                    var json = new JSONObject(kv.Value);
                    // Uses the indexer assignment, so a key that repeats overwrites the earlier
                    // entry instead of throwing.
                    this.dict[kv.Key] = json;
                }
            }
        }

        /// <summary>
        /// The given nodes are shared by reference, not copied, so changing one also changes this
        /// array.
        /// </summary>
        public JSONObject(JSONObject[] objs)
        {
            type = JSONObject.Type.ARRAY;
            this.list.Clear();
            this.list.AddRange(objs);
        }

        public JSONObject(JSONObject.Type t)
        {
            type = t;
        }

        /// <summary>
        /// Every value becomes a STRING node even if it looks numeric, so Print writes it in
        /// quotes.
        /// </summary>
        public JSONObject(System.Collections.Generic.Dictionary<string, string> dic)
        {
            type = JSONObject.Type.OBJECT;
            foreach (KeyValuePair<string, string> pair in dic)
            {
                JSONObject json = new JSONObject(JSONObject.Type.STRING);
                json.str = pair.Value;
                this.dict.Add(pair.Key, json);
            }
        }

        /// <summary>
        /// Reading list creates an empty list even on a scalar node, but it does not change type.
        /// </summary>
        public List<JSONObject> list
        {
            get
            {
                if (_list == null)
                {
                    _list = new List<JSONObject>();
                }
                return _list;
            }
        }

        public Dictionary<string, JSONObject> dict
        {
            get
            {
                if (_dict == null)
                {
                    _dict = new Dictionary<string, JSONObject>();
                }
                return _dict;
            }
        }

        public float f;
        public bool b;
        public string str;
        List<JSONObject> _list;
        Dictionary<string, JSONObject> _dict;
        /// <summary>
        /// The type decides which of f, b, str, list or dict holds the value, and the other slots
        /// keep their defaults.
        /// </summary>
        public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

        public JSONObject.Type type = JSONObject.Type.NULL;

        public bool IsNull
        {
            get { return type == Type.NULL; }
        }

        public bool IsArray
        {
            get { return type == Type.ARRAY; }
        }


        /// <summary>
        /// Returns null both for a missing key and for a node that is not an OBJECT, while the
        /// string indexer does not check type.
        /// </summary>
        public JSONObject GetField(string name)
        {
            if (type == JSONObject.Type.OBJECT && dict.ContainsKey(name))
                return dict[name];

            return null;
        }

        public void Add(bool val)
        {
            Add(new JSONObject(val));
        }

        public void Add(float val)
        {
            Add(new JSONObject(val));
        }

        /// <summary>
        /// The cast to object makes this call the value constructor, because the string overload
        /// would parse val as JSON text.
        /// </summary>
        public void Add(string val)
        {
            Add(new JSONObject((object)val));
        }

        /// <summary>
        /// On a node that is already an OBJECT or a scalar, the value is dropped without any error.
        /// </summary>
        public void Add(JSONObject obj)
        {

            if (type == JSONObject.Type.NULL)
            {
                type = JSONObject.Type.ARRAY;
            }
            if (type == JSONObject.Type.ARRAY)
            {
                list.Add(obj);
            }
        }
        public void AddField(string name, bool val)
        {
            AddField(name, new JSONObject(val));
        }

        public void AddField(string name, float val)
        {
            AddField(name, new JSONObject(val));
        }

        /// <summary>
        /// The int is boxed and goes through the object constructor, so it is stored as a float
        /// NUMBER.
        /// </summary>
        public void AddField(string name, int val)
        {
            AddField(name, new JSONObject(val));
        }

        public void AddField(string name, string val)
        {
            AddField(name, new JSONObject((object)val));
        }

        /// <summary>
        /// Uses Dictionary.Add, so a repeated name throws ArgumentException, while the string
        /// indexer setter overwrites.
        /// </summary>
        public void AddField(string name, JSONObject obj)
        {
            if (type == JSONObject.Type.NULL)
            {
                type = JSONObject.Type.OBJECT;
            }
            if (type == JSONObject.Type.OBJECT)
            {
                dict.Add(name, obj);
            }
        }
        /// <summary>
        /// Array, object and NULL values are left out. Numbers and bools use .NET ToString, so true
        /// becomes "True" and 1.5 may become "1,5" under some cultures.
        /// </summary>
        public Dictionary<string, string> ToDictionary()
        {
            if (type == JSONObject.Type.OBJECT)
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                foreach (KeyValuePair<string, JSONObject> pair in dict)
                {
                    if (pair.Value.type == JSONObject.Type.STRING)
                        result.Add(pair.Key, pair.Value.str);
                    else if (pair.Value.type == JSONObject.Type.NUMBER)
                        result.Add(pair.Key, pair.Value.f.ToString());
                    else if (pair.Value.type == JSONObject.Type.BOOL)
                        result.Add(pair.Key, pair.Value.b.ToString());
                }
                return result;
            }
            return null;

        }
        /// <summary>
        /// If the index is at or past the end, get returns null and set does nothing, so the setter
        /// cannot append.
        /// </summary>
        public JSONObject this[int index]
        {
            get
            {
                if (list.Count > index) return list[index];
                return null;
            }
            set
            {
                if (list.Count > index)
                {
                    list[index] = value;
                }
            }
        }

        public JSONObject this[string name]
        {
            get
            {
                if (dict.Keys.Contains(name))
                    return dict[name];
                return null;
            }
            // Writes to dict without checking or changing type, so on an ARRAY node the entry does
            // not show in Print.
            set
            {
                dict[name] = value;
            }
        }

        /// <summary>
        /// NULL nodes fall through to PrintDict, so a new empty node prints as {}.
        /// </summary>
        public string Print()
        {
            if (type == JSONObject.Type.NUMBER)
                return MiniJSON.Json.Serialize(f);
            if (type == JSONObject.Type.BOOL)
                return MiniJSON.Json.Serialize(b);
            if (type == JSONObject.Type.STRING)
                return MiniJSON.Json.Serialize(str);

            if (type == JSONObject.Type.ARRAY)
                return PrintList();

            return PrintDict();
        }

        private string PrintList()
        {
            StringBuilder sb = new StringBuilder("[");
            bool first = true;
            foreach (JSONObject obj in list)
            {
                // The first flag puts commas only between elements, giving [1,2] for two numbers
                // and [] for none.
                if (!first)
                    sb.Append(",");
                sb.Append(obj.Print());
                first = false;
            }
            sb.Append("]");
            return sb.ToString();
        }

        private string PrintDict()
        {
            StringBuilder sb = new StringBuilder("{");
            bool first = true;
            foreach (var kv in dict)
            {
                if (!first)
                    sb.Append(",");
                // Keys are written between quotes exactly as they are, while each value is written
                // by its own recursive Print call.
                sb.Append("\"").Append(kv.Key).Append("\":").Append(kv.Value.Print());
                first = false;
            }
            sb.Append("}");
            return sb.ToString();
        }

        /// <summary>
        /// Strings come back without quotes, unlike Print, and arrays and objects are handed to
        /// MiniJSON's serializer as they are.
        /// </summary>
        public override string ToString()
        {
            if (type == JSONObject.Type.NUMBER)
                return f.ToString();
            if (type == JSONObject.Type.BOOL)
                return b ? "true" : "false";
            if (type == JSONObject.Type.STRING)
                return str;

            if (type == JSONObject.Type.ARRAY)
                return MiniJSON.Json.Serialize(list);

            return MiniJSON.Json.Serialize(dict);
        }
    }
}
