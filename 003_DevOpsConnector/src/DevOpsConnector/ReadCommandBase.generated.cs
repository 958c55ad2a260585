/*
 * Runs a read: Execute sets up the command, ApplyReadOptions lets subclasses adjust it, and
 * results are returned through ColumnLister with an empty page-reader map. Its empty
 * InitializeComponents replaces the DevOps component setup.
 */
using System.Data.CData;

namespace DevOpsConnector
{
   internal  abstract class ReadCommandBase : AzureDevOpsCommand, IOperation
   {
      public virtual void Run(IRequestContext context)
      {
         this.Execute(context);
         ApplyReadOptions();
         ColumnLister.ReturnResults(context, new CacheDictionary<string,IPageReader>(), new object());
      }

      public override void InitializeComponents()
      {
      }

      public virtual void ApplyReadOptions()
      {
      }

      /// <summary>
      /// Get continuation XPath
      /// </summary>
      public string GetContinuationToken()
      {
         string token;
         token = "";
         return token;
      }
   }
}
