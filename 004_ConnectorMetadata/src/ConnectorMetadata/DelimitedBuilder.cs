using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A string builder whose appends chain.
    /// </summary>
    internal class DelimitedBuilder
    {
        private readonly System.Text.StringBuilder text;

        public DelimitedBuilder() { text = new System.Text.StringBuilder(); }

        public DelimitedBuilder(int capacity) { text = new System.Text.StringBuilder(capacity); }

        public DelimitedBuilder Append(string value) { text.Append(value); return this; }

        /// <summary>
        /// A null value appends nothing, as with StringBuilder; other objects append their ToString
        /// text.
        /// </summary>
        public DelimitedBuilder Append(object value) { text.Append(value); return this; }

        /// <summary>The length of the text so far.</summary>
        public int GetLength() { return text.Length; }

        public override string ToString() { return text.ToString(); }
    }
}
