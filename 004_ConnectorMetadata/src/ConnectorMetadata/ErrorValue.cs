using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>An Excel error value such as #REF! or #NAME?.</summary>
    internal sealed class ErrorValue
    {
        public static readonly ErrorValue Null = new ErrorValue("#NULL!");
        public static readonly ErrorValue DivideByZero = new ErrorValue("#DIV/0!");
        public static readonly ErrorValue Value = new ErrorValue("#VALUE!");
        public static readonly ErrorValue Ref = new ErrorValue("#REF!");
        public static readonly ErrorValue Name = new ErrorValue("#NAME?");
        public static readonly ErrorValue Num = new ErrorValue("#NUM!");
        public static readonly ErrorValue NotAvailable = new ErrorValue("#N/A");

        public readonly string Text;

        /// <summary>
        /// Being private, the constructor makes these seven the only instances, so they can be
        /// compared by reference.
        /// </summary>
        private ErrorValue(string text)
        {
            Text = text;
        }

        /// <summary>The error value a token spells, or null.</summary>
        public static ErrorValue Parse(string token)
        {
            foreach (ErrorValue value in new ErrorValue[] { Null, DivideByZero, Value, Ref, Name, Num, NotAvailable })
            {
                // Case is ignored, so "#n/a" finds NotAvailable. An unknown or null token gives
                // null.
                if (string.Equals(value.Text, token, StringComparison.OrdinalIgnoreCase)) return value;
            }
            return null;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
