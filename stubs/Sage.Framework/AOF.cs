// Stand-in for the suite framework's Sage.AOF working set: named values handed to the data layer
// (the stored-procedure parameters "@name" that DataAccessor binds). A value set with
// WorkingSetScope.ThreadInstance is seen by every working set on the same thread.
using System;
using System.Collections;

namespace Sage.AOF
{
	/// <summary>Where a working-set value lives.</summary>
	public enum WorkingSetScope
	{
		/// <summary>Every working set of the current thread.</summary>
		ThreadInstance
	}

	/// <summary>
	/// A set of named values.
	/// </summary>
	public class WorkingSet
	{
		[ThreadStatic]
		private static Hashtable _threadValues;

		private Hashtable _values = new Hashtable();

		public void AddValue(string key, object value)
		{
			_values.Add(key, value);
		}

		public void SetValue(string key, object value, WorkingSetScope scope)
		{
			if (_threadValues == null)
				_threadValues = new Hashtable();
			_threadValues[key] = value;
		}

		/// <summary>The value of key: this set's own first, then the thread's; false when neither has it.</summary>
		internal bool TryGetValue(string key, out object value)
		{
			if (_values.ContainsKey(key))
			{
				value = _values[key];
				return true;
			}
			if (_threadValues != null && _threadValues.ContainsKey(key))
			{
				value = _threadValues[key];
				return true;
			}
			value = null;
			return false;
		}
	}
}
