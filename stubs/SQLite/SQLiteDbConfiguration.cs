// Stand-in for what the SQLite data provider's .NET Framework build (not served by a registry) gives Entity
// Framework and the served netstandard build lacks: the provider factory of its connections. Named by the
// statistics domain's configuration (IxdaVan.Security.dll.config, codeConfigurationType).
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;

namespace SQLite
{
    public sealed class SQLiteDbConfiguration : DbConfiguration
    {
        public SQLiteDbConfiguration()
        {
            SetProviderFactoryResolver(new FactoryResolver());
        }

        private sealed class FactoryResolver : IDbProviderFactoryResolver
        {
            public DbProviderFactory ResolveProviderFactory(DbConnection connection)
            {
                return connection is SQLiteConnection ? SQLiteFactory.Instance : DbProviderFactories.GetFactory(connection);
            }
        }
    }
}
