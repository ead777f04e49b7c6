// Stand-in for the SQLite.CodeFirst library (not served by a registry): the database initializer the statistics
// store sets, creating each table of the model that the database does not hold yet.
using System.Data;
using System.Data.Entity;
using System.Linq;

namespace SQLite.CodeFirst
{
    public class SqliteCreateDatabaseIfNotExists<TContext> : IDatabaseInitializer<TContext> where TContext : DbContext
    {
        private readonly DbModelBuilder modelBuilder;

        public SqliteCreateDatabaseIfNotExists(DbModelBuilder modelBuilder)
        {
            this.modelBuilder = modelBuilder;
        }

        public void InitializeDatabase(TContext context)
        {
            var connection = context.Database.Connection;
            var model = modelBuilder.Build(connection);
            bool open = connection.State != ConnectionState.Open;
            if (open)
                connection.Open();
            try
            {
                foreach (var set in model.StoreModel.Container.EntitySets)
                {
                    var keys = set.ElementType.KeyProperties;
                    var columns = set.ElementType.Properties.Select(p => "[" + p.Name + "] " + p.TypeName +
                        (keys.Count == 1 && keys.Contains(p) ? " PRIMARY KEY" : p.Nullable ? "" : " NOT NULL"));
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = "CREATE TABLE IF NOT EXISTS [" + set.Table + "] (" + string.Join(", ", columns) + ")";
                        command.ExecuteNonQuery();
                    }
                }
            }
            finally
            {
                if (open)
                    connection.Close();
            }
        }
    }
}
