/// <summary>The kind of data a JsonValue holds (JsonValue.Kind).</summary>
public enum Color2
{
	Object,
	Array,
	String,
	Boolean,
	Number
}
