using System;
using System.Globalization;

/// <summary>
/// Class containing a JSON value.
/// Values can be created explicitly with new JsonValue(value),
/// and implicitly with JsonValue value = SomeValue.
/// </summary>
public class JsonValue {
	/// <summary>
	/// Number payloads are always boxed floats (see the constructor and FromString), so the (float)
	/// unboxing in the typed getters depends on this.
	/// </summary>
	public Color2 Kind;							// The type of data that is stored in a JSON object
	public object Payload;						// data in the JSON object

	/// <summary>
	/// Stores the size if this value is an array or an object. Otherwise, will equal zero.
	/// </summary>
	public int Count { 
		get {
			if(this.Kind == Color2.Array) {
				var list = ((object[])(Payload));
				return list.Length;
			}
			else if(this.Kind == Color2.Object) {
				var list = ((JsonPair[])(Payload));
				// A null entry list is how JSON null is held, so it counts as zero.
				return list == null ? 0 : list.Length;
			}
			return 0; 
			}
	}

	public JsonValue this[int index] {
		get { return Get(index); }
		set { Set(index, value); }
	}

	public JsonValue this[string key] {
		get { return Get(key); }
		set { Set(key, value); }
	}

	public string this[int index, string defaultValue] {
		get {
			JsonValue val = Get(index);
			// No conversion between kinds: a stored number asked for as a string yields
			// defaultValue.
			return val == null || val.Kind != Color2.String ? defaultValue : (string)val.Payload;
		}
	}

	public bool this[int index, bool defaultValue] {
		get {
			JsonValue val = Get(index);
			return val == null || val.Kind != Color2.Boolean ? defaultValue : (bool)val.Payload;
		}
	}
	
	public float this[int index, float defaultValue] {
		get {
			JsonValue val = Get(index);
			return val == null || val.Kind != Color2.Number ? defaultValue : (float)val.Payload;
		}
	}
	
	public object[] this[int index, object[] defaultValue] {
		get {
			JsonValue val = Get(index);
			return val == null || val.Kind != Color2.Array ? defaultValue : (object[])val.Payload;
		}
	}

	public string this[string index, string defaultValue] {
		get {
			JsonValue val = Get(index);
			return val == null || val.Kind != Color2.String ? defaultValue : (string)val.Payload;
		}
	}

	public bool this[string index, bool defaultValue] {
		get {
			JsonValue val = Get(index);
			return val == null || val.Kind != Color2.Boolean ? defaultValue : (bool)val.Payload;
		}
	}
	
	public float this[string index, float defaultValue] {
		get {
			JsonValue val = Get(index);
			// The Kind check must come first, since unboxing anything but a float would throw. For
			// {"hp":"5"}, this["hp", 0f] returns 0f.
			return val == null || val.Kind != Color2.Number ? defaultValue : (float)val.Payload;
		}
	}
	
	public object[] this[string index, object[] defaultValue] {
		get {
			JsonValue val = Get(index);
			return val == null || val.Kind != Color2.Array ? defaultValue : (object[])val.Payload;
		}
	}

	/// <summary>
	/// Get this value at a certain index, assuming it is an array object.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <returns>The JSON value if available, else null.</returns>
	public JsonValue Get (int index)					// get the value from the array	at the specified	Index
	{
		if (Kind == Color2.Array)
		{
			var val = (object[])(Payload);
			if (index >= 0 && index < val.Length)
				return (JsonValue)((object[])(Payload))[index];
			else
				return null;
		}
		return null;									// if no array or index is out of bounds, return null
	}

	/// <summary>
	/// Resolves a object path and gets a value in the object. If not able to resolve,
	/// will return null. Example: "data.file.id".
	/// </summary>
	/// <param name="accessArrow">Access arrow.</param>
	/// <returns>The <see cref="JsonValue"/>.</returns>
	public JsonValue Get(string accessArrow)
	{
		// Split on '.' means a key that itself contains a dot can never be reached by path.
		string[] keys = accessArrow.Split('.');
		JsonValue result = this;
		
		for (int i = 0; i < keys.Length; ++i) {
			// Each step needs an Object; hitting an array, string or number ends the walk with
			// null.
			JsonPair temp = result.GetImmidiateChild(keys[i]);
			if (temp != null)
				result = temp.Value;
			else
				return null;
		}
		
		return result;
	}

	/// <summary>
	/// returns full json string
	/// </summary>
	public  override string ToString ()
	{
		if (Kind == Color2.Array)
		{
			string result = "[";

			var _list = ((object[])Payload);
			for (int i = 0; i < _list.Length; i++)
			{
				string s = String.Empty;
				// Arrays built from a plain object[] may hold raw values, so those are wrapped
				// here before printing. An unsupported element type throws.
				if (_list[i] is JsonValue)
					s = _list[i].ToString();
				else
					s = new JsonValue(_list[i]).ToString();
				
				result+= s + (i == _list.Length-1 ? String.Empty : ",");
			}
			result+= "]";
			return result;
		}
		if (Kind == Color2.Object)
		{
			string result = string.Empty;

			var names = ((JsonPair[])Payload);
			// An Object with no entry list is JSON null and prints as a bare null.
			if(names == null)
			{
				result = "null";
			}
			else
			{
				result+= "{";
				
				for (int i = 0; i < names.Length; i++)
				{
					result+= names[i].ToString() + (i == names.Length-1 ? String.Empty : ",");
				}
				result+= "}";
			}
			return result;
		}
		if (Kind == Color2.Boolean)
		{
			return ((bool)Payload) ? "true" : "false";
		} 
		if (Kind == Color2.Number)
		{ 
			// Numbers print through float formatting.
			return Convert.ToString (Payload, CultureInfo.InvariantCulture);
		} 
		return "\"" + ((string)Payload).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
	}

	/// <summary>
	/// Set the specified index and val, assuming this value type is an array.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="val">Value.</param>
	public JsonValue Set(int index, JsonValue val)					// set the value from the array with the specified	Index
	{
		if (Kind == Color2.Array)							// if the value of this is an Array
		{
			object[] tempList = (object[])Payload;
			// Growing fills the gap with nulls. Set(3, v) on a one-element array gives length 4
			// with slots 1 and 2 null.
			if (tempList.Length <= index) {
				Array.Resize<object> (ref tempList, index + 1);	// Reazise it if it isnt as big as Index
				Payload = tempList;
			}
			tempList [index] = val;							// set the  variable Index equal to our val, which sets it in the list
			return val;
		}
		else
		{
			// Any non-array value is replaced outright, and its old payload is lost.
			Kind = Color2.Array;							// set The Type equal to array
			object[] tempList = new object[index + 1];					// Set tempList to a new list
			tempList [index] = val;							// set the temp list Index to our val
			Payload = tempList;									// put temp list into data
		}

		return val;
	}

	/// <summary>
	/// Set the specified key and val, assuming this value type is an object.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="val">Value.</param>
	public JsonValue Set(string key, JsonValue val)					// Set an object overload with name and val
	{
		string[] keys = key.Split('.');
		JsonValue result = this;
		JsonPair temp = null;

		for (int i = 0; i < keys.Length; ++i) {
			// Missing keys along the path are created, so Set("a.b", v) on an empty value builds
			// {"a":{"b":v}}.
			JsonPair temp2 = result.GetImmidiateChild(keys[i]);
			if (temp2 == null)
			{
				JsonPair[] childList = null;
				
				if (result.Kind == Color2.Object)
				{
					childList = (JsonPair[])result.Payload;
					if(childList == null) { childList = new JsonPair[1]; }
					else { Array.Resize<JsonPair>(ref childList, childList.Length+1); }
					result.Payload = childList;
				}
				else
				{
					// A non-object step is turned into an object, and its old payload is dropped.
					result.Kind = Color2.Object;
					result.Payload = childList = new JsonPair[1];
				}
				childList[childList.Length-1] = new JsonPair(keys[i], new JsonValue());
				temp2 = childList[childList.Length-1];
			}
			temp = temp2;
			result = temp2.Value;
		}
		
		if (temp != null) {
			temp.Value = val;
			return temp.Value;
		}

		return null;
	}

	public JsonValue Set(string key)
	{
		// The placeholder is an Object with no entries, which prints as null.
		return Set(key, new JsonValue());
	}

	public JsonValue(object o)					// This creates a new JSON object from a plain value
	{
		if(o == null)						// if the JSON data being passed is equal to null...
		{
			// Null is kept as an Object with a null payload, the same form FromString gives
			// "null".
			Kind = Color2.Object;			// a null object
			o = null;						// set the data equal to 'null'
		}
		else if (o is string)
			Kind = Color2.String;				// If the string being passed in is a true string, then type = String
		else if (o is object[])
			Kind = Color2.Array;			// If a list of values is passed in, then type = Array
		else if (o is bool)
			Kind = Color2.Boolean;			// If the value is a bool, then type = Boolean
		else if (o is float || o is double || o is int || o is long)		// If the value is a number, then type = number
		{
			Kind = Color2.Number;
			// All numbers narrow to float: an int of 16777217 is stored as 16777216.
			o = Convert.ToSingle (o);		// As a flaot
		}
		else if (o is JsonPair)
		{
			Kind = Color2.Object;			// as an object with a single entry
			o = new JsonPair[]{(JsonPair)o};
		}
		else
			throw new Exception("Can't convert type '" + o.GetType().Name + "' to a JSON value!");		// Somehow not any of the above.. throw an error
		Payload = o;								// data is now equal to JSON
	}

	#region Cast Operators
	public static implicit operator JsonValue(string s)			// Holds onto the data being passed in
	{
		return new JsonValue ((object)s);
	}

	public static implicit operator JsonValue(bool b)
	{
		return new JsonValue ((object)b);
	}

	public static implicit operator JsonValue(float i)
	{
		return new JsonValue ((object)i);
	}

	public static implicit operator JsonValue(double i)
	{
		return new JsonValue ((object)i);
	}

	public static implicit operator JsonValue(object[] a)
	{
		return new JsonValue ((object)a);
	}
	#endregion

	// default value
	public JsonValue() {
		Kind = Color2.Object;
		Payload = null;
	}

	private JsonPair        GetImmidiateChild              (string name)									// get data from the list	with the specified Key
	{
		if (Kind == Color2.Object)
		{
			JsonPair[] listTemp = ((JsonPair[])(Payload));
			if (listTemp != null) {
				foreach (JsonPair v in listTemp) {
					// The first matching key wins, so with duplicate keys the later ones are never
					// reached.
					if (v.Key == name) return v;
				}
			}
		}
		
		return null;
	}

	public void       FromString         (string str)				// Creates a JSON object from a string		(name, string)
	{
		string s = str.Trim ();

		float f = 0.0F;

		if (s.Length <= 0)
			throw new Exception("Bad JSON value: " + str);

		if (s [0] == '{')
		{
			Kind = Color2.Object;
			s = s.Remove (0, 1);			// Removes the first {
			// The last character is dropped without checking that it is the closing brace.
			s = s.Remove (s.Length - 1, 1);		// Removes last }

			var arr = JsonHelper._Split(s, ',', true);
			JsonPair[] m_tempList = new JsonPair[arr.Length];
			for(int i = 0; i < arr.Length; i++){
				m_tempList[i] = new JsonPair(arr[i]);
			}

			Payload = m_tempList;
		}
		else if (s [0] == '[')
		{
			Kind = Color2.Array;		// use the Array Type
			s = s.Remove (0, 1);			// Removes the first [
			s = s.Remove (s.Length - 1, 1);		// Removes last ]

			var arr = JsonHelper._Split(s, ',', true);

			JsonValue[] m_tempList = new JsonValue[arr.Length];
			for(int i = 0; i < arr.Length; i++){
				m_tempList[i] = new JsonValue();
				m_tempList[i].FromString(arr[i]);
			}

			// This is a JsonValue[]. Array covariance lets the object[] casts elsewhere still
			// accept it.
			Payload = m_tempList;
		}
		else if (s [0] == '"')
		{
			Kind = Color2.String;
			s = s.Remove (0, 1);
			s = s.Remove (s.Length - 1, 1);

			Payload = System.Text.RegularExpressions.Regex.Replace (s, @"\\([""\\])", "$1");
		}
		else if (float.TryParse (s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out f))
		{
			Kind = Color2.Number;
			Payload = f;
		} 
		else
		{
			string temp = s.ToLower ();
			if (temp == "false" || temp == "true")
			{
				Kind = Color2.Boolean;
				// bool.Parse ignores case, which matches the lower-cased check above.
				Payload = bool.Parse (s);
			}
			else if (temp == "null")
			{
				Kind = Color2.Object;
				Payload = null;
			}	
			else
			{
				// Any other bare token is kept as a string, not rejected.
				Kind = Color2.String;
				Payload = s;
			}
		}
	}
}
