/*
 * Parses JSON text into a JsonValue, reporting failures through static fields instead of throwing,
 * and builds a flat JsonValue from an object's public instance fields. It also splits text on a
 * separator that sits outside quoted strings and, if asked, outside nested brackets. Parse resets
 * HasError and LastException on every call, so read them straight after the call they belong to.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public static class JsonHelper
{
    public static Exception LastException;

    public static bool HasError;

    /// <summary>
    /// When FromString throws, the partly filled instance is still returned, so check HasError
    /// rather than testing for null.
    /// </summary>
    public static JsonValue Parse (string text)
    {
        JsonValue result = null;
        HasError = false;
        LastException = null;
        try {
            result = new JsonValue ();
            result.FromString (text);
        } catch (Exception e) {
            LastException = e;
            HasError = true;
        }
        return result;
    }

    /// <summary>
    /// Only public instance fields are read, not properties, and a null source throws at GetType.
    /// </summary>
    public static JsonValue MakeShallow (object source)
    {
        Type type = source.GetType ();
        const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
        var fields = type.GetFields (flags);
        var result = new JsonValue ();
        for (var index = 0; index < fields.Length; ++index) {
            var fieldValue = fields [index].GetValue (source);
            // Long and double values are narrowed to float.
            if (fieldValue is float || fieldValue is int || fieldValue is double || fieldValue is long) {
                result [fields [index].Name] = (JsonValue)Convert.ToSingle (fieldValue);
            } else if (fieldValue is string) {
                result [fields [index].Name] = (JsonValue)(string)fieldValue;
            } else if (fieldValue is bool) {
                result [fields [index].Name] = (JsonValue)(bool)fieldValue;
            } else {
                // Nested objects and other types become their ToString text; a null field stays a
                // null string.
                result [fields [index].Name] = (JsonValue)(fieldValue == null ? null : fieldValue.ToString ());
            }
        }
        return result;
    }

    public static string[] _Split(string text, char separator, bool topLevelOnly = false)
    {
        List<string> parts = new List<string>();
        string current = string.Empty;
        bool inQuotes = false;
        bool escaped = false;
        int depth = 0;
        // Input such as "\"k\":{\"a\":1}" split on ':' with topLevelOnly gives "\"k\"" and
        // "{\"a\":1}".
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '"' && !escaped)
            {
                // Every unescaped quote toggles the state.
                inQuotes = !inQuotes;
            }
            // A backslash escapes only the next character inside quotes, so in "a\\\\" the second
            // backslash clears the flag and the following quote still closes the string.
            escaped = inQuotes && !escaped && text[i] == '\\';
            if (text[i] == '{' || text[i] == '[')
            {
                depth++;
            }
            if (text[i] == '}' || text[i] == ']')
            {
                depth--;
            }
            // Depth is updated first, so a closing bracket counts as top level.
            if (!topLevelOnly || depth <= 0)
            {
                if (!inQuotes && text[i] == separator)
                {
                    parts.Add(current);
                    current = string.Empty;
                    // Skipping the append keeps the separator out of both pieces.
                    continue;
                }
            }
            current += text[i];
        }
        // A trailing empty part is dropped, while empty parts between separators are kept.
        if (current != string.Empty)
        {
            parts.Add(current);
        }
        return parts.ToArray();
    }
}
