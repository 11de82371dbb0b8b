/// <summary>
/// Delegate types shared by the UI code: parameterless, single-value and bool-returning callbacks.
/// </summary>
public delegate void VoidCallback();

public delegate void ValueCallback<T>(T value);

public delegate bool BoolCallback();
