// Stand-in for outside code: Boo's runtime library (namespace Boo.Lang.Runtime), on which
// UnityScript-converted code calls for untyped operations, and which no package registry serves.
// This is a working replacement written from its callers in src/, holding only the members they use.
using System;
using System.Globalization;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		/// <summary>Converts an untyped value to toType: null stays null, a value that already is a
		/// toType passes through, numbers convert between numeric types (fractions truncated toward
		/// zero, as a cast does), and otherwise a user-defined implicit or explicit conversion
		/// operator of either type is used.</summary>
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			if (IsNumeric(value.GetType()) && IsNumeric(toType))
			{
				if (IsFloating(value.GetType()) && !IsFloating(toType))
					value = Math.Truncate(Convert.ToDouble(value, CultureInfo.InvariantCulture));
				return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
			}
			MethodInfo conversion = FindConversion(toType, value.GetType(), toType) ?? FindConversion(value.GetType(), value.GetType(), toType);
			if (conversion != null) return conversion.Invoke(null, new object[] { value });
			throw new InvalidCastException("Cannot convert " + value.GetType().FullName + " to " + toType.FullName + ".");
		}

		/// <summary>The == of untyped values: numbers compare by value whatever their types, null
		/// equals only what declares itself equal to null, and everything else uses Equals.</summary>
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == rhs) return true;
			if (lhs == null) return rhs.Equals(null);
			if (rhs == null) return lhs.Equals(null);
			if (IsNumeric(lhs.GetType()) && IsNumeric(rhs.GetType()))
			{
				if (lhs is decimal || rhs is decimal)
					return Convert.ToDecimal(lhs, CultureInfo.InvariantCulture) == Convert.ToDecimal(rhs, CultureInfo.InvariantCulture);
				return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
			}
			return lhs.Equals(rhs);
		}

		/// <summary>An untyped number as an int (a fraction truncated toward zero).</summary>
		public static int UnboxInt32(object value)
		{
			if (value is int) return (int)value;
			if (value == null || !IsNumeric(value.GetType()))
				throw new InvalidCastException("Cannot unbox " + (value == null ? "null" : value.GetType().FullName) + " as int.");
			return (int)Coerce(value, typeof(int));
		}

		private static bool IsNumeric(Type type)
		{
			TypeCode code = Type.GetTypeCode(type);
			return !type.IsEnum && code >= TypeCode.SByte && code <= TypeCode.Decimal;
		}

		private static bool IsFloating(Type type)
		{
			TypeCode code = Type.GetTypeCode(type);
			return code == TypeCode.Single || code == TypeCode.Double || code == TypeCode.Decimal;
		}

		private static MethodInfo FindConversion(Type declaringType, Type from, Type to)
		{
			foreach (string name in new[] { "op_Implicit", "op_Explicit" })
			{
				foreach (MethodInfo method in declaringType.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
				{
					if (method.Name != name || !to.IsAssignableFrom(method.ReturnType)) continue;
					ParameterInfo[] parameters = method.GetParameters();
					if (parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(from)) return method;
				}
			}
			return null;
		}
	}
}
