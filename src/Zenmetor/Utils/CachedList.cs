// The maker's list that can be changed while it is walked: Lock() applies the changes made so far and
// freezes the list; Add/Remove made while it is locked wait for the next Lock() or Unlock().
using System.Collections.Generic;

public class CachedList<T>
{
	readonly List<T> items = new List<T>();
	readonly List<KeyValuePair<bool, T>> pending = new List<KeyValuePair<bool, T>>();
	bool locked;

	public int Count
	{
		get { return items.Count; }
	}

	public T this[int index]
	{
		get { return items[index]; }
	}

	public void Add(T item)
	{
		Change(true, item);
	}

	public void Remove(T item)
	{
		Change(false, item);
	}

	public bool Contains(T item)
	{
		bool result = items.Contains(item);
		foreach (var change in pending)
		{
			if (EqualityComparer<T>.Default.Equals(change.Value, item))
			{
				result = change.Key;
			}
		}
		return result;
	}

	public void Lock()
	{
		Apply();
		locked = true;
	}

	public void Unlock()
	{
		locked = false;
		Apply();
	}

	void Change(bool add, T item)
	{
		if (locked)
		{
			pending.Add(new KeyValuePair<bool, T>(add, item));
		}
		else if (add)
		{
			items.Add(item);
		}
		else
		{
			items.Remove(item);
		}
	}

	void Apply()
	{
		foreach (var change in pending)
		{
			if (change.Key)
			{
				items.Add(change.Value);
			}
			else
			{
				items.Remove(change.Value);
			}
		}
		pending.Clear();
	}
}
