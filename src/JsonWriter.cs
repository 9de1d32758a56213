using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace NBJson {

    /// <summary>
    /// Writes compact JSON into a string. A stack of Conditions marks where the writer stands:
    /// Value at the top level, InArray or InObject inside a container, and Property after a
    /// property name, where its value must follow.
    /// </summary>
    public class JsonWriter {
        private readonly StringBuilder json = new StringBuilder();
        private readonly Stack<Condition> context = new Stack<Condition>();
        // Whether the innermost container, or the top level, already holds a value.
        private bool hasValue;

        public JsonWriter() {
            context.Push(Condition.Value);
        }

        public void WriteArrayStart() {
            Open(Condition.InArray, "[");
        }

        public void WriteArrayEnd() {
            Close(Condition.InArray, "]");
        }

        public void WriteObjectStart() {
            Open(Condition.InObject, "{");
        }

        public void WriteObjectEnd() {
            Close(Condition.InObject, "}");
        }

        public void WritePropertyName(string name) {
            Expect(Condition.InObject);
            json.Append(hasValue ? "," : "").Append(Quote(name)).Append(':');
            context.Push(Condition.Property);
        }

        public void Write(bool val) {
            Value(val ? "true" : "false");
        }

        public void Write(int val) {
            Value(val.ToString(CultureInfo.InvariantCulture));
        }

        public void Write(long val) {
            Value(val.ToString(CultureInfo.InvariantCulture));
        }

        public void Write(double val) {
            Value(val.ToString("R", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// A null string is written as null.
        /// </summary>
        public void Write(string val) {
            Value(val == null ? "null" : Quote(val));
        }

        public override string ToString() {
            return json.ToString();
        }

        private void Open(Condition container, string text) {
            Begin(text);
            context.Push(container);
            hasValue = false;
        }

        private void Close(Condition container, string text) {
            Expect(container);
            context.Pop();
            json.Append(text);
            hasValue = true;
        }

        private void Value(string text) {
            Begin(text);
            hasValue = true;
        }

        /// <summary>
        /// A value stands once at the top level, after a comma in an array, or after a property
        /// name, which it completes.
        /// </summary>
        private void Begin(string text) {
            Condition where = context.Peek();
            if (where == Condition.InObject || (where == Condition.Value && hasValue))
                throw new InvalidOperationException("A value can't stand here: " + where);
            if (where == Condition.Property)
                context.Pop();
            else if (hasValue)
                json.Append(',');
            json.Append(text);
        }

        private void Expect(Condition where) {
            if (context.Peek() != where)
                throw new InvalidOperationException("The writer stands at " + context.Peek() + ", not " + where);
        }

        private static string Quote(string str) {
            StringBuilder quoted = new StringBuilder("\"");
            foreach (char c in str) {
                switch (c) {
                    case '"': quoted.Append("\\\""); break;
                    case '\\': quoted.Append("\\\\"); break;
                    case '\n': quoted.Append("\\n"); break;
                    case '\r': quoted.Append("\\r"); break;
                    case '\t': quoted.Append("\\t"); break;
                    default:
                        if (c < ' ')
                            quoted.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            quoted.Append(c);
                        break;
                }
            }
            return quoted.Append('"').ToString();
        }
    }
}
