/*
 * Defines five internal condition values, covering array, object, property and value contexts.
 */
namespace NBJson {

    internal enum Condition {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
