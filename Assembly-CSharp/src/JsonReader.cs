/*
 * Parses JSON text into a tree of Dictionary, List, string, double, bool and null values and reads
 * it with typed getters that take a default. Parse is a lenient recursive descent over a shared
 * position. It tolerates missing colons and commas, keeps unquoted tokens as strings, and matches
 * true, false and null in any case. Getters look a key up with Find and convert between numbers,
 * strings and bools. Write turns any node back into JSON text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Read-only JSON node: an object, array, string, number, bool or null. A missing or empty text
/// reads as an empty object; arrays come back as ArrayLists of JsonReader nodes.
/// </summary>
public class JsonReader
{
	private object value;

	public JsonReader(string json)
	{
		if (string.IsNullOrEmpty(json) || json.Trim().Length == 0)
		{
			value = new Dictionary<string, object>();
			return;
		}
		int pos = 0;
		value = Parse(json, ref pos);
	}

	/// <summary>
	/// Wraps an already parsed node; the bool only distinguishes this constructor from the public
	/// one.
	/// </summary>
	private JsonReader(object v, bool raw)
	{
		value = v;
	}

	public bool BoolValue
	{
		get { return value is bool ? (bool)value : value is double ? (double)value != 0 : false; }
	}

	public string StringValue
	{
		get { return value as string; }
	}

	public string Contents
	{
		// Non-string nodes come back as JSON text, so an array of 1 and 2 reads as [1,2].
		get { return value as string ?? ToString(); }
	}

	public double DoubleValue
	{
		get { return value is double ? (double)value : value is string ? ParseDouble((string)value, 0) : 0; }
	}

	private object Find(string key)
	{
		Dictionary<string, object> map = value as Dictionary<string, object>;
		object v;
		return map != null && map.TryGetValue(key, out v) ? v : null;
	}

	public long GetInt64(string key, long def)
	{
		object v = Find(key);
		if (v is double)
		{
			// Doubles are truncated toward zero, so 2.9 gives 2 and -2.9 gives -2.
			return (long)(double)v;
		}
		if (v is string)
		{
			long l;
			// Digit strings that Parse keeps for large ids convert exactly here. Other strings
			// fall back to a double parse, then to def.
			return long.TryParse((string)v, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? l : (long)ParseDouble((string)v, def);
		}
		if (v is bool)
		{
			return (bool)v ? 1 : 0;
		}
		return def;
	}

	public int GetInt32(string key, int def)
	{
		// A missing key gives def; a present value goes through GetInt64 and is cast down to the
		// narrower type.
		return Find(key) == null ? def : (int)GetInt64(key, def);
	}

	public short GetInt16(string key, short def)
	{
		return Find(key) == null ? def : (short)GetInt64(key, def);
	}

	public float GetFloat(string key, float def)
	{
		object v = Find(key);
		return v is double ? (float)(double)v : v is string ? (float)ParseDouble((string)v, def) : def;
	}

	public bool GetBool(string key, bool def)
	{
		object v = Find(key);
		if (v is bool)
		{
			return (bool)v;
		}
		if (v is string)
		{
			bool b;
			// Strings convert only when bool.TryParse accepts them, such as true or False; numbers
			// count as true when non-zero.
			return bool.TryParse((string)v, out b) ? b : def;
		}
		return v is double ? (double)v != 0 : def;
	}

	public string GetString(string key, string def)
	{
		object v = Find(key);
		// A non-string value is returned as its JSON text rather than def.
		return v == null ? def : v is string ? (string)v : Write(v, new StringBuilder()).ToString();
	}

	public ArrayList GetArray(string key, ArrayList def)
	{
		// Only array nodes qualify; a missing key or any other type returns def.
		List<object> list = Find(key) as List<object>;
		if (list == null)
		{
			return def;
		}
		ArrayList result = new ArrayList();
		foreach (object v in list)
		{
			result.Add(new JsonReader(v, true));
		}
		return result;
	}

	public override string ToString()
	{
		return value is string ? (string)value : Write(value, new StringBuilder()).ToString();
	}

	private static double ParseDouble(string s, double def)
	{
		double d;
		return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : def;
	}

	private static StringBuilder Write(object v, StringBuilder sb)
	{
		if (v == null)
		{
			return sb.Append("null");
		}
		if (v is string)
		{
			sb.Append('"');
			foreach (char c in (string)v)
			{
				if (c == '"' || c == '\\') sb.Append('\\').Append(c);
				else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
			}
			return sb.Append('"');
		}
		if (v is bool)
		{
			return sb.Append((bool)v ? "true" : "false");
		}
		if (v is double)
		{
			return sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture));
		}
		if (v is List<object>)
		{
			sb.Append('[');
			List<object> list = (List<object>)v;
			for (int i = 0; i < list.Count; i++)
			{
				if (i > 0) sb.Append(',');
				Write(list[i], sb);
			}
			return sb.Append(']');
		}
		sb.Append('{');
		bool first = true;
		foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)v)
		{
			if (!first) sb.Append(',');
			first = false;
			Write(kv.Key, sb).Append(':');
			Write(kv.Value, sb);
		}
		return sb.Append('}');
	}

	private static void Skip(string s, ref int p)
	{
		while (p < s.Length && char.IsWhiteSpace(s[p])) p++;
	}

	private static object Parse(string s, ref int p)
	{
		Skip(s, ref p);
		if (p >= s.Length)
		{
			return null;
		}
		char c = s[p];
		if (c == '{')
		{
			Dictionary<string, object> map = new Dictionary<string, object>();
			p++;
			Skip(s, ref p);
			while (p < s.Length && s[p] != '}')
			{
				// Keys come from the same parser. A non-string key is stored under the empty
				// string, and a repeated key keeps its last value.
				string key = Parse(s, ref p) as string ?? string.Empty;
				Skip(s, ref p);
				if (p < s.Length && s[p] == ':') p++;
				map[key] = Parse(s, ref p);
				Skip(s, ref p);
				if (p < s.Length && s[p] == ',') p++;
				Skip(s, ref p);
			}
			// Steps past the closing brace, or past the end when the text stops early.
			p++;
			return map;
		}
		if (c == '[')
		{
			List<object> list = new List<object>();
			p++;
			Skip(s, ref p);
			while (p < s.Length && s[p] != ']')
			{
				list.Add(Parse(s, ref p));
				Skip(s, ref p);
				if (p < s.Length && s[p] == ',') p++;
				Skip(s, ref p);
			}
			p++;
			return list;
		}
		if (c == '"')
		{
			StringBuilder sb = new StringBuilder();
			for (p++; p < s.Length && s[p] != '"'; p++)
			{
				if (s[p] != '\\' || p + 1 >= s.Length)
				{
					sb.Append(s[p]);
					continue;
				}
				char e = s[++p];
				switch (e)
				{
					case 'n': sb.Append('\n'); break;
					case 't': sb.Append('\t'); break;
					case 'r': sb.Append('\r'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u': sb.Append((char)Convert.ToInt32(s.Substring(p + 1, 4), 16)); p += 4; break;
					default: sb.Append(e); break;
				}
			}
			p++;
			return sb.ToString();
		}
		int start = p;
		while (p < s.Length && ",}] \t\r\n".IndexOf(s[p]) < 0) p++;
		string token = s.Substring(start, p - start);
		string lower = token.ToLowerInvariant();
		if (lower == "true" || lower == "false")
		{
			return lower == "true";
		}
		if (lower == "null")
		{
			return null;
		}
		double d;
		if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
		{
			// For example, 9007199254740993 is at least 2^53 and parses as a long, so its digits
			// come back as a string. Smaller numbers, and numbers too long for a long, stay
			// doubles.
			long l;
			// Whole numbers beyond double precision (player ids) are kept as their digits.
			return Math.Abs(d) < 9007199254740992d || !long.TryParse(token, out l) ? (object)d : token;
		}
		return token;
	}
}
