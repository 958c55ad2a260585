/*
 * Collects JsonValueNode items in a ColumnItem list and renders them in order into one
 * SqlTextBuilder, passing WithNames to each node's WriteTo.
 */
using System;

namespace ProviderMetadata
{
    internal class JsonRootBuilder
    {
        private ColumnItem items = null;

        protected internal bool NullAsEmpty = false;

        protected internal bool IsSingleValue = false;

        protected internal bool WithNames = true;

        public JsonRootBuilder()
        {
            items = new ColumnItem();
        }

        public override string ToString()
        {
            SqlTextBuilder builder = new SqlTextBuilder();
            int index = 0;
            while (index < items.Count())
            {
                ((JsonValueNode)items.Get(index)).WriteTo("", builder, this.WithNames);
                index++;
            }
            // Only output that is exactly an empty array or an empty object becomes an empty
            // string; two nodes that each write {} give {}{}, which is returned unchanged.
            bool empty = builder.ToString().Equals("[]") || builder.ToString().Equals("{}");
            string result;
            if (empty)
            {
                result = "";

            }
            else
            {
                result = builder.ToString();

            }
            return result;
        }
    }
}
