/*
 * Declares a parameterless factory delegate that returns an IJsonWrapper.
 */
namespace NBJson {
    public delegate IJsonWrapper WrapperFactory();
}
