using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace EvdeFen.Sql
{
    /// <summary>
    /// Walks every node held by a statement (expressions, tables, joins, sub-queries, lists),
    /// whatever class holds it, through the fields of the tree classes.
    /// </summary>
    internal static class SqlTreeWalker
    {
        public static SqlCollection<SqlValueExpression> FindParameters(object root)
        {
            SqlCollection<SqlValueExpression> found = new SqlCollection<SqlValueExpression>();
            // Uses reference equality, so each node is visited once however its Equals is defined,
            // and cycles end.
            Walk(root, new HashSet<object>(ReferenceEqualityComparer.Instance), node =>
            {
                SqlValueExpression value = node as SqlValueExpression;
                if (value != null && value.IsParameter())
                {
                    found.Add(value);
                }
            });
            return found;
        }

        public static void Walk(object node, HashSet<object> seen, Action<object> visit)
        {
            Walk(node, seen, visit, null);
        }

        /// <summary>
        /// As Walk, not going into the fields the skip test names.
        /// </summary>
        public static void Walk(object node, HashSet<object> seen, Action<object> visit, Func<FieldInfo, bool> skip)
        {
            // Strings are excluded before the IEnumerable check; otherwise they would be walked
            // character by character. A Dialect is not entered at all.
            if (node == null || node is string || node is Dialect || node.GetType().IsPrimitive || node.GetType().IsEnum || !seen.Add(node))
            {
                return;
            }
            // The walk is pre-order: a node is visited before anything it holds.
            visit(node);
            if (node is IEnumerable)
            {
                foreach (object item in (IEnumerable)node)
                {
                    Walk(item, seen, visit, skip);
                }
                // A collection's items are walked, but not its own fields.
                return;
            }
            // Objects from other namespaces are visited, but their fields are not walked.
            if (node.GetType().Namespace != typeof(SqlTreeWalker).Namespace)
            {
                return;
            }
            // Walks fields from the node's own class up through its base classes, private ones
            // included.
            for (Type type = node.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // "parameterList" is always skipped, whatever the skip test says.
                    if (field.Name == "parameterList" || (skip != null && skip(field)))
                    {
                        continue;
                    }
                    Walk(field.GetValue(node), seen, visit, skip);
                }
            }
        }

        private sealed class ReferenceEqualityComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceEqualityComparer Instance = new ReferenceEqualityComparer();

            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                // Uses the identity hash, ignoring any GetHashCode override, to match the
                // reference comparison.
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
