/*
 * Numbers lexer tokens and grammar rules in one internal enum; counting starts at 1 << 16, so None
 * is 65536 and Number 65537.
 */
namespace NBJson {

    internal enum ParserToken {
        // Lexer tokens
        None = (1 << 16),
        Number,
        True,
        False,
        Null,
        CharSeq,
        Char,

        // Parser Rules
        Text,
        Object,
        ObjectPrime,
        Pair,
        PairRest,
        Array,
        ArrayPrime,
        Value,
        ValueRest,
        String,
        // End of rules

        End,
        Epsilon
    }
}
