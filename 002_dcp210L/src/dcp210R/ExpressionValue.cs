using System;
using System.Collections.Generic;
using System.Globalization;
using dcp210L;

namespace dcp210R {
	/// <summary>
	/// A value of the expression runtime: the value itself (TC), whether it is null (TP), its type
	/// code (TS, a System.Data.DbType number) and the arithmetic the aggregates use.
	/// </summary>
	internal class ExpressionValue {
		/// <summary>The type codes of the runtime's values.</summary>
		internal sealed class OZ {
			internal static readonly OZ H = new OZ(2);
			internal static readonly OZ M = new OZ(10);
			internal static readonly OZ c = new OZ(11);
			internal static readonly OZ G = new OZ(12);
			internal static readonly OZ e = new OZ(7);
			internal static readonly OZ bnm = new OZ(8);
			internal static readonly OZ bnl = new OZ(15);
			readonly int code;

			OZ(int code) {
				this.code = code;
			}

			internal int w() {
				return code;
			}
		}

		object value;

		public ExpressionValue() {
		}

		public ExpressionValue(object value) {
			this.value = value;
		}

		public object TC() {
			return value;
		}

		public bool TP() {
			return value == null || value is DBNull;
		}

		/// <summary>The type code of the value held.</summary>
		public int TS() {
			switch (Type.GetTypeCode(value == null ? typeof(object) : value.GetType())) {
				case TypeCode.Byte: return OZ.H.w();
				case TypeCode.Int16: return OZ.M.w();
				case TypeCode.Int32: return OZ.c.w();
				case TypeCode.Int64: return OZ.G.w();
				case TypeCode.Decimal: return OZ.e.w();
				case TypeCode.Double: return OZ.bnm.w();
				case TypeCode.Single: return OZ.bnl.w();
				case TypeCode.String: return 16;
				case TypeCode.Boolean: return 3;
				case TypeCode.DateTime: return 6;
			}
			return TD();
		}

		public virtual int TD() {
			return -99;
		}

		public virtual void Ix(object value) {
			this.value = value;
		}

		public virtual void IN(object value) {
			this.value = value;
		}

		/// <summary>Compares with another value: below zero, zero or above zero.</summary>
		public int Iz(IExpressionValue other) {
			object a = TC();
			object b = other.TC();
			if (a is IConvertible && b is IConvertible && !(a is string) && !(b is string) && !(a is DateTime)) {
				return Convert.ToDecimal(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(b, CultureInfo.InvariantCulture));
			}
			return Comparer<object>.Default.Compare(a, b);
		}

		/// <summary>left - right.</summary>
		public static IExpressionValue c(IExpressionValue left, IExpressionValue right) {
			return new TypedValueWrapper(Number(left) - Number(right));
		}

		/// <summary>left + right, in the wider of the two types.</summary>
		public static IExpressionValue h(IExpressionValue left, IExpressionValue right) {
			object a = left.TC();
			object b = right.TC();
			if (a is long || a is int || a is short || a is byte) {
				if (b is long || b is int || b is short || b is byte) {
					return new TypedValueWrapper(Convert.ToInt64(a) + Convert.ToInt64(b));
				}
			}
			if (a is double || b is double || a is float || b is float) {
				return new TypedValueWrapper(Convert.ToDouble(a, CultureInfo.InvariantCulture) + Convert.ToDouble(b, CultureInfo.InvariantCulture));
			}
			return new TypedValueWrapper(Number(left) + Number(right));
		}

		/// <summary>value / count.</summary>
		public static IExpressionValue K(IExpressionValue value, long count) {
			return new TypedValueWrapper(Number(value) / count);
		}

		static decimal Number(IExpressionValue value) {
			return value.TP() ? 0m : Convert.ToDecimal(value.TC(), CultureInfo.InvariantCulture);
		}
	}
}
