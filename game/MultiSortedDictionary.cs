/// <summary>
/// Maps each key to a list of values held in a SortedDictionary, so one key can hold many values
/// and keys enumerate in comparer order. Both Add and the indexer create a key's list on first use.
/// </summary>
internal class MultiSortedDictionary<Key, Value>
{
	private System.Collections.Generic.SortedDictionary<Key, System.Collections.Generic.List<Value>> dic_;

	public MultiSortedDictionary()
	{
		dic_ = new System.Collections.Generic.SortedDictionary<Key, System.Collections.Generic.List<Value>>();
	}
	public MultiSortedDictionary(System.Collections.Generic.IComparer<Key> comparer)
	{
		dic_ = new System.Collections.Generic.SortedDictionary<Key, System.Collections.Generic.List<Value>>(comparer);
	}

	public void Add(Key key, Value value)
	{
		System.Collections.Generic.List<Value> list = null;
		if (dic_.TryGetValue(key, out list))
		{
			list.Add(value);
		}
		else
		{
			list = new System.Collections.Generic.List<Value>();
			list.Add(value);
			dic_.Add(key, list);
		}
	}

	public bool ContainsKey(Key key)
	{
		return dic_.ContainsKey(key);
	}

	public System.Collections.Generic.List<Value> this[Key key]
	{
		get
		{
			System.Collections.Generic.List<Value> list = null;
			// A missing key gets an empty list stored, so reading it makes ContainsKey return true
			// afterwards.
			if (!dic_.TryGetValue(key, out list))
			{
				list = new System.Collections.Generic.List<Value>();
				dic_.Add(key, list);
			}
			return list;
		}
	}

	public System.Collections.Generic.IEnumerable<Key> keys
	{
		get
		{
			return dic_.Keys;
		}
	}
}
