/*
 * Runs a DELETE. After Execute prepares the command, a delete with a sub-select reads the rows to
 * remove from a cached table through DeleteRows, and one without a sub-select goes to
 * ExecuteWithoutSelect. The TypeRegistry operation is then invoked with this command as the result
 * sink. Dispatch routes a row to DeleteRow only when a cache table was opened, and skips it
 * otherwise. Results go back as cache deletes, as collected Rows, or as a count of one.
 */
using EvdeFen.Sql;
using System;
using System.Data.CData;

namespace DevOpsConnector
{
   /// <summary>
   /// Class implements the delete operator for the generic provider.
   /// </summary>
   internal  abstract class DeleteCommandBase : AzureDevOpsCommand, IColumnSource, IResultSink, IOperation
   {
      protected internal DataSource Repository;
      protected internal string DeleteTableName;

      public abstract void ExecuteWithoutSelect();

      public virtual void Run(IRequestContext context)
      {
         this.PrepareDelete(context);
         ProcessDelete();
      }

      public virtual void PrepareDelete(IRequestContext context)
      {
         this.Execute(context);
         this.Operation = "delete";
         ResultPath = "/";
      }

      public virtual void ProcessDelete()
      {
         RecordReader reader;
         if (!(Parser.GetDelete().GetSelect() == null))
         {
            this.DeleteTableName = Parser.GetDelete().GetSelect().GetTableName();
            this.Repository = base.Connection.GetQueryCache();
            try
            {
               // An empty sub-select table name yields a null reader, which is still passed to
               // DeleteRows. Open failures are rethrown with a formatted message.
               reader = StringUtil.IsNullOrEmpty(this.DeleteTableName) ? null : this.Repository.OpenReader(new EvdeFen.Sql.SqlTable(this.DeleteTableName));
            }
            catch (System.Exception ex)
            {
               throw new ConnectorException(ErrorFormatter.Format(ex));
            }
            DeleteRows(reader);
         }
         else 
         {
            ExecuteWithoutSelect();
         }
         if (!string.ReferenceEquals(TypeRegistry, null))
         {
            OpSettings.SetUrl(Url);
            OpSettings.SetResultPath(ResultPath);
            OpSettings.SetOperation(this.Operation);
            ApplyOpSettings(TypeRegistry, Settings, this, OpSettings);
         }
         // Repository is set only on the sub-select path, which applies the deletes to the cache
         // using KeyColumns and PendingRows. Otherwise collected Rows are reported, or a count of
         // 1 is reported when UseSelectFilter is set.
         if (!string.ReferenceEquals(this.Repository, null))
         {
            ColumnLister.ApplyDeletes(KeyColumns, this.Repository, PendingRows);
         }
         else if (this.Rows.GetCount() > 0)
         {
            ResultSetWriter.SetRowCount(Request, this.Rows.GetCount());
            ResultSetWriter.WriteRows(Request, this.Rows);
         }
         else if (this.UseSelectFilter)
         {
            ResultSetWriter.SetRowCount(Request, 1);
         }
      }

      /// <summary>
      /// Both defaults throw, so a subclass that uses the sub-select path must override them.
      /// </summary>
      public virtual void DeleteRows(RecordReader reader)
      {
         throw new DataAccessException("Generic Delete", "You must override this method.");
      }

      public virtual void DeleteRow(DataRow2 row)
      {
         throw new DataAccessException("Generic Delete", "You must override this method.");
      }

      public virtual void Dispatch(DataRow2 row)
      {
         if (!ReferenceEquals(this.Repository, null))
         {
            DeleteRow(row);
            return;
         }
         SkipDelete(row);
      }

      public virtual void SkipDelete(DataRow2 row)
      {
         Request.SkipRow();
      }

      public string GetContinuationToken()
      {
         return null;
      }

      protected internal ValueList<DataRow2> PendingRows = new ValueList<DataRow2>();
      protected internal EvdeFen.Sql.ColumnInfo[] KeyColumns = null;
      protected internal bool UseSelectFilter = false;
   }
}
