namespace NBJson {
    /// Union of data tokens that can be returned by the JsonTextReader
    /// class and interpretted as significant tokens by the JsonTextWriter

    public enum JsonToken {
        None,

        ObjectStart,
        PropertyName,
        ObjectEnd,

        ArrayStart,
        ArrayEnd,

        Int,
        Long,
        Double,
        String,

        Boolean,
        Null
    }
}
