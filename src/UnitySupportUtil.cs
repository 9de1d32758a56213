/*
 * Declares public generic callbacks for importing values from JSON input and exporting them.
 */
using UnityEngine;

namespace NBJson {
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
}
