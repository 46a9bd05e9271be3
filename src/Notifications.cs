/*
 * A static publish-subscribe registry: listeners are stored per event key in priority order, and
 * Invoke calls every listener of a key, highest priority first. String overloads hash the event
 * name with StringHelper.Hash and forward to the ulong overloads, so a name and its hash reach the
 * same list. The non-generic class and each generic variant, per set of type arguments, hold their
 * own table. Every operation locks that table for its whole run, including while listeners
 * execute.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// Pairs a handler with its priority. priority is mutable so ChangeListenerPriority can edit it in
/// place before re-sorting.
/// </summary>
internal class PriorityDelegate : IComparable<PriorityDelegate> {
	public Delegate handler;
	public int priority;

	public PriorityDelegate(Delegate handler, int priority) {
		this.handler = handler;
		this.priority = priority;
	}

	public int CompareTo(PriorityDelegate other) {
		// The comparison is reversed, so List.Sort puts higher priorities first; priorities 0 and
		// 5 end up ordered 5, 0.
		return other.priority.CompareTo(this.priority);
	}
}

public static class Notifications{
	/// <summary>
	/// Maps hashed event keys to listener lists; the dictionary also serves as the lock object.
	/// </summary>
	static SortedDictionary<ulong, List<PriorityDelegate>> sortedEventTable = new SortedDictionary<ulong, List<PriorityDelegate>>();
	
	/// <summary>
	/// Adding the same handler twice stores it twice, and it is then called twice per Invoke.
	/// </summary>
	public static void AddListener(string eventType, Callback handler, int priority = 0) {
		AddListener(StringHelper.Hash(eventType), handler, priority);
	}
	
	public static void ChangeListenerPriority(string eventType, Callback handler, int newPriority) {
		ChangeListenerPriority(StringHelper.Hash(eventType), handler, newPriority);
	}
	
	public static void RemoveListener(string eventType, Callback handler) {
		RemoveListener(StringHelper.Hash(eventType), handler);
	}
	
	public static void Invoke(string eventType) {
		Invoke(StringHelper.Hash(eventType));
	}
	
	public static void AddListener(ulong key, Callback handler, int priority = 0) {
		lock (sortedEventTable) {
			if (!sortedEventTable.ContainsKey(key)) {
				List<PriorityDelegate> newList = new List<PriorityDelegate>();
				// A one-item list needs no sort.
				newList.Add(new PriorityDelegate(handler,priority));
				sortedEventTable.Add(key,newList);
			} else {
				List<PriorityDelegate> list = sortedEventTable[key]; 
				list.Add(new PriorityDelegate(handler,priority));
				// List.Sort is not stable, so listeners with equal priority have no guaranteed
				// order among themselves.
				list.Sort();
			}
		}
	}
	
	/// <summary>
	/// Only the first entry whose handler equals the given one is changed. An unknown key leaves
	/// the table untouched.
	/// </summary>
	public static void ChangeListenerPriority(ulong key, Callback handler, int newPriority) {
		lock (sortedEventTable) {
			if (sortedEventTable.ContainsKey(key)) {
				List<PriorityDelegate> list = sortedEventTable[key];
				foreach(PriorityDelegate pd in list) {
					// Delegate equality compares target and method, so a new delegate made from
					// the same method on the same object matches.
					if (pd.handler == (Delegate)handler) {
						pd.priority = newPriority;
						break;
					}
				}
				list.Sort();
			}
		}
	}
	
	/// <summary>
	/// Removes every entry equal to the handler. A list emptied this way stays in the table under
	/// its key.
	/// </summary>
	public static void RemoveListener(ulong key, Callback handler) {
		lock (sortedEventTable) {
			if (sortedEventTable.ContainsKey(key)) {
				List<PriorityDelegate> list = sortedEventTable[key];
				// Matches are collected first because removing from the list inside its own
				// foreach would throw InvalidOperationException.
				List<PriorityDelegate> delete = new List<PriorityDelegate>();
				
				foreach(PriorityDelegate pd in list) {
					if (pd.handler == (Delegate)handler) {
						delete.Add(pd);
					}
				}
				foreach(PriorityDelegate pd in delete) {
					list.Remove(pd);
				}
			}
		}
	}
	
	/// <summary>
	/// An unknown key does nothing. Listeners run in list order while the lock is held, so other
	/// threads calling into this table wait until all listeners have returned.
	/// </summary>
	public static void Invoke(ulong key) {
		lock (sortedEventTable) {
			if (sortedEventTable.ContainsKey(key)) {
				List<PriorityDelegate> list = sortedEventTable[key]; 
				foreach(PriorityDelegate pd in list) {
					// Entries whose handler is not a Callback are skipped rather than failing.
					Callback callback = pd.handler as Callback;
					if (callback != null)
						callback();
				}
			}
		}
	}	
}

// ==============================

public static class Notifications<T> {
	/// <summary>
	/// Static fields of a generic class are separate per type argument, so Notifications&lt;int&gt;
	/// and Notifications&lt;string&gt; keep distinct tables and locks.
	/// </summary>
	static SortedDictionary<ulong, List<PriorityDelegate>> sortedEventTable = new SortedDictionary<ulong, List<PriorityDelegate>>();

	public static void AddListener(string eventType, Callback<T> handler, int priority = 0) {
		AddListener(StringHelper.Hash(eventType), handler, priority);
	}

	public static void ChangeListenerPriority(string eventType, Callback<T> handler, int newPriority) {
		ChangeListenerPriority(StringHelper.Hash(eventType), handler, newPriority);
	}

	public static void RemoveListener(string eventType, Callback<T> handler) {
		RemoveListener(StringHelper.Hash(eventType), handler);
	}

	public static void Invoke(string eventType, T arg1) {
		Invoke(StringHelper.Hash(eventType), arg1);
	}

	/// <summary>
	/// Works like the non-generic version; the argument type only changes which delegate type is
	/// stored.
	/// </summary>
	public static void AddListener(ulong key, Callback<T> handler, int priority = 0) {
		lock (sortedEventTable) {
			if (!sortedEventTable.ContainsKey(key)) {
				List<PriorityDelegate> newList = new List<PriorityDelegate>();
				newList.Add(new PriorityDelegate(handler,priority));
				sortedEventTable.Add(key,newList);
			} else {
				List<PriorityDelegate> list = sortedEventTable[key]; 
				list.Add(new PriorityDelegate(handler,priority));
				list.Sort();
			}
		}
	}

	/// <summary>
	/// As in the non-generic version, only the first matching entry gets the new priority before
	/// the re-sort.
	/// </summary>
	public static void ChangeListenerPriority(ulong key, Callback<T> handler, int newPriority) {
		lock (sortedEventTable) {
			if (sortedEventTable.ContainsKey(key)) {
				List<PriorityDelegate> list = sortedEventTable[key]; 
				foreach(PriorityDelegate pd in list) {
					if (pd.handler == (Delegate)handler) {
						pd.priority = newPriority;
						break;
					}
				}
				list.Sort();
			}
		}
	}

	public static void RemoveListener(ulong key, Callback<T> handler) {
		lock (sortedEventTable) {
			if (sortedEventTable.ContainsKey(key)) {
				List<PriorityDelegate> list = sortedEventTable[key];
				List<PriorityDelegate> delete = new List<PriorityDelegate>();
				
				foreach(PriorityDelegate pd in list) {
					if (pd.handler == (Delegate)handler) {
						delete.Add(pd);
					}
				}
				foreach(PriorityDelegate pd in delete) {
					list.Remove(pd);
				}
			}
		}
	}

	/// <summary>
	/// The same arg1 value is passed to every listener in turn.
	/// </summary>
	public static void Invoke(ulong key, T arg1) {
		lock (sortedEventTable) {
			if (sortedEventTable.ContainsKey(key)) {
				List<PriorityDelegate> list = sortedEventTable[key]; 
				foreach(PriorityDelegate pd in list) {
					Callback<T> callback = pd.handler as Callback<T>;
					if (callback != null)
						callback(arg1);
				}
			}
		}
	}	
}

// ==============================

public static class Notifications<T,U> {
	/// <summary>
	/// Separate table per pair of type arguments.
	/// </summary>
	static SortedDictionary<ulong, List<PriorityDelegate>> sortedEventTable = new SortedDictionary<ulong, List<PriorityDelegate>>();

	public static void AddListener(string eventType, Callback<T,U> handler, int priority = 0) {
		AddListener(StringHelper.Hash(eventType), handler, priority);
	}

	public static void ChangeListenerPriority(string eventType, Callback<T,U> handler, int newPriority) {
		ChangeListenerPriority(StringHelper.Hash(eventType), handler, newPriority);
	}

	public static void RemoveListener(string eventType, Callback<T,U> handler) {
		RemoveListener(StringHelper.Hash(eventType), handler);
	}

	public static void Invoke(string eventType, T arg1, U arg2) {
		Invoke(StringHelper.Hash(eventType), arg1, arg2);
	}
	
	public static void AddListener(ulong key, Callback<T,U> handler, int priority = 0) {
		lock (sortedEventTable) {
			if (!sortedEventTable.ContainsKey(key)) {
				List<PriorityDelegate> newList = new List<PriorityDelegate>();
				newList.Add(new PriorityDelegate(handler,priority));
				sortedEventTable.Add(key,newList);
			} else {
				List<PriorityDelegate> list = sortedEventTable[key]; 
				list.Add(new PriorityDelegate(handler,priority));
				list.Sort();
			}
		}
	}

	public static void ChangeListenerPriority(ulong key, Callback<T,U> handler, int newPriority) {
		lock (sortedEventTable) {
			if (sortedEventTable.ContainsKey(key)) {
				List<PriorityDelegate> list = sortedEventTable[key]; 
				foreach(PriorityDelegate pd in list) {
					if (pd.handler == (Delegate)handler) {
						pd.priority = newPriority;
						break;
					}
				}
				list.Sort();
			}
		}
	}

	/// <summary>
	/// Matches are collected first for the same reason as in the non-generic RemoveListener.
	/// </summary>
	public static void RemoveListener(ulong key, Callback<T,U> handler) {
		lock (sortedEventTable) {
			if (sortedEventTable.ContainsKey(key)) {
				List<PriorityDelegate> list = sortedEventTable[key];
				List<PriorityDelegate> delete = new List<PriorityDelegate>();
				
				foreach(PriorityDelegate pd in list) {
					if (pd.handler == (Delegate)handler) {
						delete.Add(pd);
					}
				}
				foreach(PriorityDelegate pd in delete) {
					list.Remove(pd);
				}
			}
		}
	}
	
	/// <summary>
	/// arg1 and arg2 are passed unchanged to each listener in priority order.
	/// </summary>
	public static void Invoke(ulong key, T arg1, U arg2) {
		lock (sortedEventTable) {
			if (sortedEventTable.ContainsKey(key)) {
				List<PriorityDelegate> list = sortedEventTable[key]; 
				foreach(PriorityDelegate pd in list) {
					Callback<T,U> callback = pd.handler as Callback<T,U>;
					if (callback != null)
						callback(arg1, arg2);
				}
			}
		}
	}
}

// ===============================

public static class Notifications<T,U,V> {
	/// <summary>
	/// Separate table per triple of type arguments; the members mirror the two-argument version.
	/// </summary>
	static SortedDictionary<ulong, List<PriorityDelegate>> sortedEventTable = new SortedDictionary<ulong, List<PriorityDelegate>>();

	public static void AddListener(string eventType, Callback<T,U,V> handler, int priority = 0) {
		AddListener(StringHelper.Hash(eventType), handler, priority);
	}

	public static void ChangeListenerPriority(string eventType, Callback<T,U,V> handler, int newPriority) {
		ChangeListenerPriority(StringHelper.Hash(eventType), handler, newPriority);
	}

	public static void RemoveListener(string eventType, Callback<T,U,V> handler) {
		RemoveListener(StringHelper.Hash(eventType), handler);
	}

	public static void Invoke(string eventType, T arg1, U arg2, V arg3) {
		Invoke(StringHelper.Hash(eventType), arg1, arg2, arg3);
	}

	public static void AddListener(ulong key, Callback<T,U,V> handler, int priority = 0) {
		lock (sortedEventTable) {
			if (!sortedEventTable.ContainsKey(key)) {
				List<PriorityDelegate> newList = new List<PriorityDelegate>();
				newList.Add(new PriorityDelegate(handler,priority));
				sortedEventTable.Add(key,newList);
			} else {
				List<PriorityDelegate> list = sortedEventTable[key]; 
				list.Add(new PriorityDelegate(handler,priority));
				list.Sort();
			}
		}
	}

	public static void ChangeListenerPriority(ulong key, Callback<T,U,V> handler, int newPriority) {
		lock (sortedEventTable) {
			if (sortedEventTable.ContainsKey(key)) {
				List<PriorityDelegate> list = sortedEventTable[key]; 
				foreach(PriorityDelegate pd in list) {
					if (pd.handler == (Delegate)handler) {
						pd.priority = newPriority;
						break;
					}
				}
				list.Sort();
			}
		}
	}

	public static void RemoveListener(ulong key, Callback<T,U,V> handler) {
		lock (sortedEventTable) {
			if (sortedEventTable.ContainsKey(key)) {
				List<PriorityDelegate> list = sortedEventTable[key];
				List<PriorityDelegate> delete = new List<PriorityDelegate>();
				
				foreach(PriorityDelegate pd in list) {
					if (pd.handler == (Delegate)handler) {
						delete.Add(pd);
					}
				}
				foreach(PriorityDelegate pd in delete) {
					list.Remove(pd);
				}
			}
		}
	}
	
	public static void Invoke(ulong key, T arg1, U arg2, V arg3) {
		lock (sortedEventTable) {
			if (sortedEventTable.ContainsKey(key)) {
				List<PriorityDelegate> list = sortedEventTable[key]; 
				foreach(PriorityDelegate pd in list) {
					// Listeners whose delegate is not a Callback<T,U,V> are skipped.
					Callback<T,U,V> callback = pd.handler as Callback<T,U,V>;
					if (callback != null)
						callback(arg1, arg2, arg3);
				}
			}
		}
	}
}
