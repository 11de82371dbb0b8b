using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// C# solution for a dynamic array of objects (generics).
/// </summary>
public class DynamicArray<T> {
	public T[] Items;
	public int Count = 0;

	/// <summary>
	/// Releases the buffer (resets the size and drops the allocated buffer).
	/// </summary>
	public void Release() {
		Count = 0;
		Items = null;
	}

	public IEnumerator<T> GetEnumerator() {
		if (Items != null) {
			for (int i=0; i<Count; ++i) {
				yield return Items[i];
			}
		}
		yield break;
	}

	/// <summary>
	/// Returns the index of the specified item.
	/// </summary>

	public int IndexOf (T item)
	{
		if (Items == null) return -1;
		
		for (int i = 0; i < Count; ++i)
		{
			if (Items[i].Equals(item))
				return i;
		}
		return -1;
	}

	/// <summary>
	/// Sort elements using passed delegate.
	/// </summary>
	public delegate int ElementComparer (T lhs, T rhs);
	public void Sort (ElementComparer comparison) {
		int start = 0, max = Count - 1;
		bool changed = true;
		
		// Passes repeat until one makes no swap. With Count below 2, max is at most 0 and nothing
		// runs.
		while (changed) {
			changed = false;
			
			for (int i = start; i < max; ++i) {
				if (comparison(Items[i], Items[i + 1]) > 0) {
					T temp = Items[i];
					Items[i] = Items[i + 1];
					Items[i + 1] = temp;
					changed = true;
				} else if (!changed) {
					start = (i == 0) ? 0 : i - 1;
				}
			}
		}
	}

	/// <summary>
	/// Removes the first occurrence of the specified item.
	/// </summary>
	public bool Remove (T item)
	{
		if (Items != null)
		{
			EqualityComparer<T> comp = EqualityComparer<T>.Default;
			
			for (int i = 0; i < Count; ++i)
			{
				if (comp.Equals(Items[i], item))
				{
					Count--;
					Items[i] = default(T);
					// Elements after i shift left by one, and the vacated last slot is reset so
					// the buffer keeps no stale reference.
					for (int b = i; b < Count; ++b)
						Items[b] = Items[b + 1];
					Items[Count] = default(T);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Add new item to the end of the list.
	/// </summary>
	public void Add(T a) {
		if (Items == null || Count == Items.Length) AllocateMore();
		Items[Count++] = a;
	}

	/// <summary>
	/// Primitive implementation of RemoveAt().
	/// </summary>
	public void RemoveAt (int index) {
		if (Items != null && index > -1 && index < Count)
		{
			Count--;
			Items[index] = default(T);
			for (int b = index; b < Count; ++b)
				Items[b] = Items[b + 1];
			Items[Count] = default(T);
		}
	}

	/// <summary>
	/// Returns whether the specified item is present in the list.
	/// </summary>
	public bool Contains (T item)
	{
		if (Items == null) return false;
		for (int i=0; i<Count; ++i) if (Items[i].Equals(item)) return true;
		return false;
	}

	/// <summary>
	/// Used internally for memory allocation.
	/// </summary>
	private void AllocateMore() {
		// Capacity doubles, with a floor of 32: 0 → 32 → 64 → 128. The new array is always at
		// least as long as the old one, so CopyTo fits.
		T[] newList = (Items != null) ? new T[Mathf.Max(Items.Length << 1, 32)] : new T[32];
		if (Items != null && Count > 0) Items.CopyTo(newList, 0);
		Items = newList;
	}

	/// <summary>
	/// Trims the buffer and returns it as an array.
	/// </summary>
	public T[] ToArray() {
		// This returns the internal buffer itself, not a copy, and null when empty. After Trim,
		// Count equals Items.Length, so the next Add reallocates.
		Trim();
		return Items;
	}

	/// <summary>
	/// Trim the unnecessary memory, resizing the buffer to be of 'size' length.
	/// Call this function only if you are sure that the buffer won't need to resize anytime soon.
	/// </summary>
	private void Trim() {
		if (Count > 0) {
			if (Count < Items.Length) {
				T[] newList = new T[Count];
				for (int i = 0; i < Count; ++i) newList[i] = Items[i];
				Items = newList;
			}
		} else {
			Items = null;
		}
	}

	/// <summary>
	/// Clear the array by resetting its size to zero. Note that the memory is not actually released.
	/// </summary>
	public void Clear() { Count = 0; }

	public T Pop() {
		if (Items != null && Count != 0) {
		T val = Items[--Count];
				// The popped slot is reset so the buffer keeps no reference to it.
				Items[Count] = default(T);
			return val;
		}
		return default(T);
	}

	/// <summary>
	/// Direct access array.
	/// </summary>
	public T this[int i] {
		get {
			return Items[i];
		}
		set {
			Items[i] = value;
		}
	}

	/// <summary>
	/// Inserts the specified item.
	/// </summary>
	public void Insert(int i, T b) {
		// Capacity is ensured first because the shift writes to Items[Count].
		if (Items == null || Count == Items.Length) AllocateMore();
		// An index outside 0..Count-1, including Count itself, appends instead.
		if (i > -1 && i < Count) {
			for (int c = Count; c > i; --c) Items[c] = Items[c - 1];
			Items[i] = b;
			Count++;
		} else Add(b);
	}

}
