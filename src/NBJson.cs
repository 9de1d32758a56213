using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System;

namespace NBJson
{
    //
    // Interface that represents a type capable of handling all kinds of JSON
    // data. You can wrap data into this interface in order to pass collections
    // to methods of LitJson (such as JsonMapper.ToJson)
    //
    public interface IJsonWrapper : IList, IOrderedDictionary
    {
        bool IsArray
        {
            get;
        }
        bool IsBoolean
        {
            get;
        }
        bool IsDouble
        {
            get;
        }
        bool IsInt
        {
            get;
        }
        bool IsLong
        {
            get;
        }
        bool IsObject
        {
            get;
        }
        bool IsString
        {
            get;
        }

        bool GetBoolean();
        double GetDouble();
        int GetInt();
        JsonType GetJsonType();
        long GetLong();
        string GetString();

        void SetBoolean(bool val);

        void SetDouble(double val);

        void SetInt(int val);

        void SetJsonType(JsonType type);

        void SetLong(long val);

        void SetString(string val);

        string ToJson();
        void ToJson(JsonWriter writer);
    }

    /// <summary>
    /// The type starts as None and is set by the first value or collection assigned.
    /// </summary>
    public enum JsonType
    {
        /// None type.  After construction, type is None.
        None = 0,

        /// Object (dictionary) type.
        Object = 1,

        /// Array (list) type.
        Array = 2,

        /// String type.
        String = 3,

        /// Integer type.
        Int = 4,

        /// Long type.
        Long = 5,

        /// Double type.
        Double = 6,

        /// Boolean type.
        Boolean = 7
    }
}
