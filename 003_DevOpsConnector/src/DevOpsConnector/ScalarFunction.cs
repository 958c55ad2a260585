/*
 * Base class for scalar functions. Invoke merges two argument arrays, the first followed by the
 * second, into one string array and passes it to the subclass's Evaluate.
 */
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;

namespace DevOpsConnector {
    internal abstract class ScalarFunction {
        public abstract string Evaluate(string[] args);

        /// <summary>
        /// a may be null or empty and is then skipped, but b is read for its Length, so it must be
        /// non-null. For example, a = ["x"] and b = ["1"] give Evaluate(["x", "1"]).
        /// </summary>
        public string Invoke(string[] a, string[] b) {
            ItemList<string> list = new ItemList<string>();
            if (a != null && a.Length > 0) {
                foreach (string arg in a) {
                    list.Add(arg);
                }
            }
            if (b.Length > 0) {
                foreach (string str in b) {
                    list.Add(str);
                }
            }
            string[] args = new string[0];
            args = list.ToTypedArray(typeof(string));
            return Evaluate(args);
        }
    }
}
