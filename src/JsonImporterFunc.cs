/*
 * Declares an internal callback that converts one input object into another object.
 */
namespace NBJson {

    internal delegate object ImporterFunc(object input);
}
