namespace EvdeFen.Script
{
    /// <summary>
    /// A context whose items are the part's own item type, so that the part's operations get their
    /// items back without casts: class RSBContext : ScriptContext&lt;RSBItem&gt;.
    /// </summary>
    public class ScriptContext<TItem> : ScriptContext where TItem : ScriptItem, new()
    {
        public new TItem GetInputItem()
        {
            return (TItem)base.GetInputItem();
        }

        public new TItem GetOutputItem()
        {
            return (TItem)base.GetOutputItem();
        }

        public new TItem CreateItem()
        {
            return (TItem)base.CreateItem();
        }

        public new TItem[] Query(object operation, ScriptItem input)
        {
            ScriptItem[] rows = base.Query(operation, input);
            TItem[] typed = new TItem[rows.Length];
            for (int i = 0; i < rows.Length; i++)
            {
                typed[i] = (TItem)rows[i];
            }
            return typed;
        }

        protected override ScriptItem NewItem()
        {
            return new TItem();
        }

        protected override ScriptItem Adopt(ScriptItem item)
        {
            if (item == null || item is TItem)
            {
                return item;
            }
            TItem copy = new TItem();
            copy.CopyFrom(item);
            return copy;
        }
    }
}
