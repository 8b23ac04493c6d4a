// Stand-in for the UnityScript runtime that the scripts call: Boo's generators and
// runtime services, and UnityScript's helpers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
	public abstract class GenericGenerator<T> : IEnumerable<T>
	{
		public abstract IEnumerator<T> GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	// _state holds the step to resume at; Yield and YieldDefault set it with the value to hand out.
	public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>
	{
		protected int _state;
		protected T _current;

		public T Current { get { return _current; } }
		object IEnumerator.Current { get { return _current; } }
		public abstract bool MoveNext();
		public void Reset()
		{
			throw new NotSupportedException();
		}
		public void Dispose()
		{
			_state = 1;
		}
		protected bool Yield(int state, T value)
		{
			_state = state;
			_current = value;
			return true;
		}
		protected bool YieldDefault(int state)
		{
			_state = state;
			_current = default(T);
			return true;
		}
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, string rhs)
		{
			return lhs + rhs;
		}
	}
}

namespace UnityScript.Lang
{
	public static class Extensions
	{
		public static int get_length(Array a)
		{
			return a.Length;
		}
		public static int get_length(string s)
		{
			return s.Length;
		}
	}

	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj)
		{
			return ((IEnumerable)obj).GetEnumerator();
		}
		public static string[] Split(string s, char separator)
		{
			return s.Split(separator);
		}
	}
}
