// Stand-in for outside code: UnityScript's runtime library (namespace UnityScript.Lang), which no
// package registry serves. This is a working replacement written from its callers in src/, holding
// only the members they use: the script Array, the late-bound helpers UnityScript-converted code
// calls (UnityRuntimeServices) and the parseInt builtin.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityScript.Lang
{
	/// <summary>UnityScript's growable, untyped array.</summary>
	public class Array : IEnumerable
	{
		private readonly List<object> items = new List<object>();

		public Array() { }

		/// <summary>An array holding the elements of a collection, in its order.</summary>
		public Array(IEnumerable collection)
		{
			foreach (object item in collection) items.Add(item);
		}

		/// <summary>A .NET array (such as the string[] from String.Split) cast to a script Array.</summary>
		public static explicit operator Array(System.Array source)
		{
			return new Array(source);
		}

		public int length { get { return items.Count; } }

		public int Count { get { return items.Count; } }

		/// <summary>Setting at or past the end grows the array (with nulls between), so
		/// a[a.length] = x appends.</summary>
		public object this[int index]
		{
			get { return items[index]; }
			set
			{
				while (items.Count <= index) items.Add(null);
				items[index] = value;
			}
		}

		public void Add(object value)
		{
			items.Add(value);
		}

		/// <summary>Appends the value and returns the new length.</summary>
		public int push(object value)
		{
			items.Add(value);
			return items.Count;
		}

		public int Push(object value)
		{
			return push(value);
		}

		public void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}

		/// <summary>Removes howmany elements from index, inserts newItems there, and returns the removed
		/// elements.</summary>
		public Array splice(int index, int howmany, params object[] newItems)
		{
			howmany = Math.Min(howmany, items.Count - index);
			Array removed = new Array(items.GetRange(index, howmany));
			items.RemoveRange(index, howmany);
			items.InsertRange(index, newItems);
			return removed;
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}

	/// <summary>Late-bound operations that converted UnityScript code calls for untyped values.</summary>
	public static class UnityRuntimeServices
	{
		/// <summary>The enumerator a UnityScript for-in loop walks. Over a list, writing the loop
		/// variable (Update) stores it back at the current position; over anything else the write
		/// only changes the variable.</summary>
		public static IEnumerator GetEnumerator(object obj)
		{
			IList list = obj as IList;
			if (list != null && !list.IsReadOnly) return new ListUpdateableEnumerator(list);
			IEnumerable enumerable = obj as IEnumerable;
			if (enumerable == null)
				throw new ArgumentException("Argument is not enumerable: " + (obj == null ? "null" : obj.GetType().FullName));
			return enumerable.GetEnumerator();
		}

		/// <summary>Called after the loop variable of a for-in loop is assigned.</summary>
		public static void Update(IEnumerator e, object newValue)
		{
			ListUpdateableEnumerator updateable = e as ListUpdateableEnumerator;
			if (updateable != null) updateable.Update(newValue);
		}

		/// <summary>Reads a public field or property by name, the most derived one first.</summary>
		public static object GetProperty(object target, string name)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
				FieldInfo field = type.GetField(name, flags);
				if (field != null) return field.GetValue(target);
				foreach (PropertyInfo property in type.GetProperties(flags))
				{
					if (property.Name == name && property.CanRead && property.GetIndexParameters().Length == 0)
						return property.GetValue(target);
				}
			}
			throw new MissingMemberException(target.GetType().FullName, name);
		}

		/// <summary>Calls a public instance method by name, choosing the overload that fits the
		/// arguments' runtime types. scriptBaseType names the calling script's base class; the
		/// lookup here is on the target's own methods, so it is not needed.</summary>
		public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
		{
			return target.GetType().InvokeMember(name,
				BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DoNotWrapExceptions,
				Type.DefaultBinder, target, args);
		}

		/// <summary>typeof(x) in UnityScript: the runtime type, or null for null.</summary>
		public static Type GetTypeOf(object obj)
		{
			return obj == null ? null : obj.GetType();
		}

		private class ListUpdateableEnumerator : IEnumerator
		{
			private readonly IList list;
			private int index = -1;

			public ListUpdateableEnumerator(IList list)
			{
				this.list = list;
			}

			public object Current { get { return list[index]; } }

			public bool MoveNext()
			{
				return ++index < list.Count;
			}

			public void Reset()
			{
				index = -1;
			}

			public void Update(object newValue)
			{
				list[index] = newValue;
			}
		}
	}

	/// <summary>UnityScript's global functions.</summary>
	public static class UnityBuiltins
	{
		public static int parseInt(string value)
		{
			return int.Parse(value, CultureInfo.InvariantCulture);
		}
	}
}
