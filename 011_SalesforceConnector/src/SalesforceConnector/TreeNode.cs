/*
 * Represents one labelled node in a tree of record lists, holding a parent link and a child list.
 * AddChild marks a non-root node unordered when a new child's label differs from the label of the
 * child before it.
 */
namespace SalesforceConnector
{
	internal sealed class TreeNode
	{
        private string label = "";
        private IRecordList data = new IRecordList();
        private TreeNode parent = null;
        private ObjectList<TreeNode> children = new ObjectList<TreeNode>();
        private bool unordered = false;
        public TreeNode() { }
        public string GetLabel()               { string result = label;  return result; }
        public void SetLabel(string value)     { label = value; }
        public TreeNode GetParent()            { TreeNode result = parent;      return result; }
        public void SetParent(TreeNode node)   { parent=node;            }
        public ObjectList<TreeNode> GetChildren()              { ObjectList<TreeNode> result = children;      return result; }

        public void AddChild(TreeNode child)
        {
            // Root nodes are never checked. Once the flag is set, later adds skip the comparison,
            // and AddChild never clears it.
            if( parent != null && !unordered )
            {
                // Check if order of new node is valid
                int i = GetChildren().n();
                if( i > 0 )
                {
                    // For example, with children labelled A, A, adding B compares A with B, so the
                    // node becomes unordered.
                    if( GetChildren().D(i-1).GetLabel().Equals(child.GetLabel()) == false )
                    {
                        SetUnordered(true);
                    }
                }
            }
            children.Add(child);
        }
        public IRecordList GetData()           { IRecordList result = data;       return result; }
        public void SetUnordered(bool value)    { unordered = value; }
        public bool IsUnordered()          { bool result = unordered;    return result; }
        /// <summary>
        /// Only the parent and children are cleared; the label, data and unordered flag keep their
        /// values.
        /// </summary>
        public void ResetNode()
        {
            parent = null;
            children.Clear();
        }
    }
}
