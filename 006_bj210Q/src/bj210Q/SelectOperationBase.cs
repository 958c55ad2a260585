using System;
using System.Linq;

namespace bj210Q {
    /// <summary>Select: C page size, G page token, T offset, A the row number in the page, chc the page queue.</summary>
    abstract class SelectOperationBase : TableOperation, nk {
        public int C = 50;
        public string G;
        public string T = "0";
        public new int A;
        public PageTokenQueue chc = new PageTokenQueue();

        /// <summary>Builds the request from the statement: the builder gets the table's columns, the page and the statement.</summary>
        protected internal virtual void BS() {
            Builder.cgr = C;
            Builder.cgq = Vo.IsNullOrEmpty(G) ? "0" : G;
            T = Builder.cgq;
            if (Builder.C == null && Query != null) {
                Builder.SetStatement(Query.GetStatement());
            }
            Builder.Build();
            BB();
        }
        public virtual void SH(ValueRow row) { }
        public virtual void Su(ValueRow row) { }

        /// <summary>Registers the columns' paths (custom fields into the map) under the repeat path.</summary>
        public void v(LookupMap<string, KG> customFields, string repeatXPath) {
            RegisterXPaths(customFields, repeatXPath);
        }

        public string P(bool isSingleObject, bool isSearch, string xpath) {
            return GetRepeatXPath(isSingleObject, isSearch, xpath);
        }

        /// <summary>Reads the first page, then each page its rows queued.</summary>
        public override void RunStep(OperationContext context) {
            RunPage(context, null);
            while (chc.Tokens.Count > 0) {
                string token = chc.Tokens[0];
                chc.Tokens.RemoveAt(0);
                var next = (SelectOperationBase)Activator.CreateInstance(GetType());
                next.chc = chc;
                next.RunPage(context, token);
            }
        }

        private void RunPage(OperationContext context, string token) {
            SetUp(context);
            Be();
            BQ();
            G = token;
            A = 0;
            C = Vo.ToInt(Settings.GetValue("PageSize"), C);
            BC();
        }

        public override void OnRow(ValueRow row) {
            A++;
            SH(row);
            Su(row);
        }
    }
}
