/*
 * Passes an operation and the shared dcn parameters to context.pK, with this object as the result
 * sink. The operation is a SearchHandler only when operationname equals "odataSearch", otherwise
 * null. A sourcetable value for which StringUtil.QL is false first sets dcn's id through Y.
 */
using System;

namespace DevOpsConnector
{
    internal class SearchOperation : RequestHandlerBase, IOperation, IResultSink
    {
        public string GetRequestBody()
        {
            return "";
        }

        public void Execute(IRequestContext context)
        {
            L(context);
            ExecuteSearch(context);
        }

        public void ExecuteSearch(IRequestContext context)
        {
            IOperation operation = null;
            string text = dcm.DD("operationname");
            if (text.Equals("odataSearch"))
            {
                operation = new SearchHandler();
            }
            string text2 = dcm.DD("sourcetable");
            if (!StringUtil.QL(text2))
            {
                dcn.KU("id", Y(null, text2, M(), false, dcn, ""));
            }
            context.pK(operation, dcn, (IResultSink)this);
        }

        /// <summary>
        /// The row argument is ignored; only dcm.Dj() is called.
        /// </summary>
        public void Dispatch(DataRow2 row)
        {
            dcm.Dj();
        }
    }
}
