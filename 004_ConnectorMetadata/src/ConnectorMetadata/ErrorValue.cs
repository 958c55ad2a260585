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
        public static readonly ErrorValue N = new ErrorValue("#NULL!");
        public static readonly ErrorValue D = new ErrorValue("#DIV/0!");
        public static readonly ErrorValue V = new ErrorValue("#VALUE!");
        public static readonly ErrorValue R = new ErrorValue("#REF!");
        public static readonly ErrorValue G = new ErrorValue("#NAME?");
        public static readonly ErrorValue M = new ErrorValue("#NUM!");
        public static readonly ErrorValue A = new ErrorValue("#N/A");

        public readonly string Text;

        private ErrorValue(string text)
        {
            Text = text;
        }

        /// <summary>The error value a token spells, or null.</summary>
        public static ErrorValue K(string token)
        {
            foreach (ErrorValue value in new ErrorValue[] { N, D, V, R, G, M, A })
            {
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
