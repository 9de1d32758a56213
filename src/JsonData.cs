using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;

namespace NBJson {

    /// <summary>
    /// A JSON value of any JsonType. An object keeps its keys in the order first set, and setting
    /// a key again replaces its value in place. Collections hold JsonData values, and an object's
    /// keys are strings.
    /// </summary>
    public class JsonData : IJsonWrapper {
        private ArrayList inst_array;
        private bool inst_boolean;
        private double inst_double;
        private int inst_int;
        private long inst_long;
        private OrderedDictionary inst_object;
        private string inst_string;
        private JsonType type;

        public bool IsArray { get { return type == JsonType.Array; } }
        public bool IsBoolean { get { return type == JsonType.Boolean; } }
        public bool IsDouble { get { return type == JsonType.Double; } }
        public bool IsInt { get { return type == JsonType.Int; } }
        public bool IsLong { get { return type == JsonType.Long; } }
        public bool IsObject { get { return type == JsonType.Object; } }
        public bool IsString { get { return type == JsonType.String; } }

        /// <summary>
        /// Makes a None value an object. A missing key reads as null.
        /// </summary>
        public JsonData this[string prop_name] {
            get { return (JsonData)EnsureObject()[prop_name]; }
            set { EnsureObject()[prop_name] = value; }
        }

        public static implicit operator JsonData(bool data) {
            JsonData ret = new JsonData();
            ret.SetBoolean(data);
            return ret;
        }

        public static implicit operator JsonData(int data) {
            JsonData ret = new JsonData();
            ret.SetInt(data);
            return ret;
        }

        public static implicit operator JsonData(long data) {
            JsonData ret = new JsonData();
            ret.SetLong(data);
            return ret;
        }

        public static implicit operator JsonData(double data) {
            JsonData ret = new JsonData();
            ret.SetDouble(data);
            return ret;
        }

        /// <summary>
        /// Keeps the float's shortest decimal form, so 0.6f is written as 0.6.
        /// </summary>
        public static implicit operator JsonData(float data) {
            return double.Parse(data.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        public static implicit operator JsonData(string data) {
            JsonData ret = new JsonData();
            ret.SetString(data);
            return ret;
        }

        public JsonType GetJsonType() {
            return type;
        }

        /// <summary>
        /// An Object or Array starts empty; other types keep the value last set for them.
        /// </summary>
        public void SetJsonType(JsonType type) {
            if (this.type == type)
                return;
            if (type == JsonType.Object)
                inst_object = new OrderedDictionary();
            if (type == JsonType.Array)
                inst_array = new ArrayList();
            this.type = type;
        }

        public bool GetBoolean() {
            Expect(JsonType.Boolean);
            return inst_boolean;
        }

        public double GetDouble() {
            Expect(JsonType.Double);
            return inst_double;
        }

        public int GetInt() {
            Expect(JsonType.Int);
            return inst_int;
        }

        public long GetLong() {
            Expect(JsonType.Long);
            return inst_long;
        }

        public string GetString() {
            Expect(JsonType.String);
            return inst_string;
        }

        public void SetBoolean(bool val) {
            type = JsonType.Boolean;
            inst_boolean = val;
        }

        public void SetDouble(double val) {
            type = JsonType.Double;
            inst_double = val;
        }

        public void SetInt(int val) {
            type = JsonType.Int;
            inst_int = val;
        }

        public void SetLong(long val) {
            type = JsonType.Long;
            inst_long = val;
        }

        public void SetString(string val) {
            type = JsonType.String;
            inst_string = val;
        }

        public string ToJson() {
            JsonWriter writer = new JsonWriter();
            ToJson(writer);
            return writer.ToString();
        }

        /// <summary>
        /// A None value, and a null in a collection, are written as null.
        /// </summary>
        public void ToJson(JsonWriter writer) {
            switch (type) {
                case JsonType.Object:
                    writer.WriteObjectStart();
                    foreach (DictionaryEntry entry in inst_object) {
                        writer.WritePropertyName((string)entry.Key);
                        Write((JsonData)entry.Value, writer);
                    }
                    writer.WriteObjectEnd();
                    break;
                case JsonType.Array:
                    writer.WriteArrayStart();
                    foreach (JsonData item in inst_array)
                        Write(item, writer);
                    writer.WriteArrayEnd();
                    break;
                case JsonType.String: writer.Write(inst_string); break;
                case JsonType.Int: writer.Write(inst_int); break;
                case JsonType.Long: writer.Write(inst_long); break;
                case JsonType.Double: writer.Write(inst_double); break;
                case JsonType.Boolean: writer.Write(inst_boolean); break;
                default: writer.Write((string)null); break;
            }
        }

        private static void Write(JsonData data, JsonWriter writer) {
            if (data == null)
                writer.Write((string)null);
            else
                data.ToJson(writer);
        }

        private void Expect(JsonType expected) {
            if (type != expected)
                throw new InvalidOperationException("Instance of JsonData is " + type + ", not " + expected);
        }

        /// <summary>
        /// Makes a None value the given collection type; any other type must be it already.
        /// </summary>
        private void Ensure(JsonType collection) {
            if (type == JsonType.None)
                SetJsonType(collection);
            Expect(collection);
        }

        private ArrayList EnsureArray() {
            Ensure(JsonType.Array);
            return inst_array;
        }

        private OrderedDictionary EnsureObject() {
            Ensure(JsonType.Object);
            return inst_object;
        }

        private ICollection EnsureCollection() {
            return IsArray ? (ICollection)inst_array : EnsureObject();
        }

        // ICollection
        public int Count { get { return EnsureCollection().Count; } }
        public void CopyTo(Array array, int index) { EnsureCollection().CopyTo(array, index); }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return this; } }
        IEnumerator IEnumerable.GetEnumerator() { return EnsureCollection().GetEnumerator(); }

        // IList: the value as an array of JsonData
        object IList.this[int index] {
            get { return EnsureArray()[index]; }
            set { EnsureArray()[index] = (JsonData)value; }
        }
        bool IList.IsFixedSize { get { return false; } }
        bool IList.IsReadOnly { get { return false; } }
        public int Add(object value) { return EnsureArray().Add((JsonData)value); }
        void IList.Clear() { EnsureArray().Clear(); }
        bool IList.Contains(object value) { return EnsureArray().Contains(value); }
        public int IndexOf(object value) { return EnsureArray().IndexOf(value); }
        public void Insert(int index, object value) { EnsureArray().Insert(index, (JsonData)value); }
        void IList.Remove(object value) { EnsureArray().Remove(value); }
        void IList.RemoveAt(int index) { EnsureArray().RemoveAt(index); }

        // IOrderedDictionary: the value as an object of JsonData under string keys
        object IDictionary.this[object key] {
            get { return this[(string)key]; }
            set { this[(string)key] = (JsonData)value; }
        }
        object IOrderedDictionary.this[int index] {
            get { return EnsureObject()[index]; }
            set { EnsureObject()[index] = (JsonData)value; }
        }
        bool IDictionary.IsFixedSize { get { return false; } }
        bool IDictionary.IsReadOnly { get { return false; } }
        public ICollection Keys { get { return EnsureObject().Keys; } }
        public ICollection Values { get { return EnsureObject().Values; } }
        public void Add(object key, object value) { EnsureObject().Add((string)key, (JsonData)value); }
        void IDictionary.Clear() { EnsureObject().Clear(); }
        bool IDictionary.Contains(object key) { return EnsureObject().Contains(key); }
        IDictionaryEnumerator IDictionary.GetEnumerator() { return EnsureObject().GetEnumerator(); }
        IDictionaryEnumerator IOrderedDictionary.GetEnumerator() { return EnsureObject().GetEnumerator(); }
        public void Insert(int index, object key, object value) { EnsureObject().Insert(index, (string)key, (JsonData)value); }
        void IDictionary.Remove(object key) { EnsureObject().Remove(key); }
        void IOrderedDictionary.RemoveAt(int index) { EnsureObject().RemoveAt(index); }
    }
}
