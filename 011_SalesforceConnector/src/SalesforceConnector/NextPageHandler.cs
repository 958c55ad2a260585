using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Hands on the paging cursor of a batch query: the "nextpage" input becomes the page the
    /// next call continues from.
    /// </summary>
    internal class NextPageHandler : ICommand
    {
        public void Execute(CommandContext context)
        {
            PageProvider pages = context.GetObject("pageprovider") as PageProvider;
            if (pages != null) pages.au(context.GetInput("nextpage"));
        }
    }
}
