using System;
using System.Collections.Generic;
using System.IO;
using Stubs.Access;

namespace BackEnd.Tests.dcp210L
{
    /// <summary>
    /// A small database in the file store that stands in for an Access file: Customers (with an
    /// auto-number primary key), Orders (referring to Customers), and the saved query BigSpenders.
    /// Each test gets a fresh copy in a folder of its own.
    /// </summary>
    internal sealed class AccessFixture : IDisposable
    {
        public readonly string Path;

        public AccessFixture()
        {
            // A fresh GUID in the name keeps every fixture's database apart, so tests can run side
            // by side.
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "dcp210L-" + Guid.NewGuid().ToString("N") + ".mdb");
            AccessFileStore store = AccessFileStore.Create(Path);

            StoredTable customers = new StoredTable { Name = "Customers" };
            // Auto-number: an insert that leaves Id out takes 5 after these four rows.
            customers.Columns.Add(new StoredColumn { Name = "Id", Type = "LONG", Size = 4, AutoIncrement = true });
            customers.Columns.Add(new StoredColumn { Name = "Name", Type = "TEXT", Size = 50 });
            customers.Columns.Add(new StoredColumn { Name = "City", Type = "TEXT", Size = 50 });
            customers.Columns.Add(new StoredColumn { Name = "Balance", Type = "MONEY", Size = 8, Precision = 19, Scale = 4 });
            StoredIndex key = new StoredIndex { Name = "PrimaryKey", Primary = true, Unique = true };
            key.Columns.Add("Id");
            customers.Indexes.Add(key);
            // Only Ids 1 and 3 have a Balance over 100, the rows BigSpenders returns. Paris holds
            // two rows, totalling 370.
            customers.Rows.Add(new object[] { 1, "Ann", "Paris", 250m });
            customers.Rows.Add(new object[] { 2, "Bob", "Lyon", 40m });
            customers.Rows.Add(new object[] { 3, "Cid", "Paris", 120m });
            // The one null City, used by the IS NULL and COUNT(City) tests.
            customers.Rows.Add(new object[] { 4, "Dee", null, 0m });
            store.Write(customers);

            StoredTable orders = new StoredTable { Name = "Orders" };
            orders.Columns.Add(new StoredColumn { Name = "OrderId", Type = "LONG", Size = 4 });
            orders.Columns.Add(new StoredColumn { Name = "CustomerId", Type = "LONG", Size = 4 });
            orders.Columns.Add(new StoredColumn { Name = "Amount", Type = "DOUBLE", Size = 8 });
            StoredIndex byCustomer = new StoredIndex { Name = "ByCustomer" };
            byCustomer.Columns.Add("CustomerId");
            orders.Indexes.Add(byCustomer);
            // OrderId 10 stays above the Ids that InsertFromASubSelect copies in.
            orders.Rows.Add(new object[] { 10, 1, 99.5 });
            store.Write(orders);

            // Becomes the ForeignKeys row from Orders.CustomerId to Customers.Id.
            StoredRelationship relationship = new StoredRelationship { Name = "CustomersOrders", FromTable = "Orders", ToTable = "Customers" };
            relationship.FromColumns.Add("CustomerId");
            relationship.ToColumns.Add("Id");
            store.WriteRelationships(new List<StoredRelationship> { relationship });
            store.WriteQueries(new List<StoredQuery> { new StoredQuery { Id = 1, Name = "BigSpenders", Sql = "SELECT Name, Balance FROM Customers WHERE Balance > 100" } });
        }

        public string ConnectionString
        {
            get { return "Data Source=" + Path; }
        }

        public void Dispose()
        {
            // The store is removed as a directory, with everything in it.
            if (Directory.Exists(Path))
            {
                Directory.Delete(Path, true);
            }
        }
    }
}
