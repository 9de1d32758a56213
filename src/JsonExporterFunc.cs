/*
 * Declares an internal callback that writes an object out through a JsonWriter.
 */
namespace NBJson {

    internal delegate void ExporterFunc(object obj, JsonWriter writer);
}
