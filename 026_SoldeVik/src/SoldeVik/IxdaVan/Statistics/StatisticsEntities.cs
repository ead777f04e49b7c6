/*
 * Entity Framework 6 context over a SQLite database for usage statistics, plus product name
 * constants. Each Statistic row points by id to a product, tool, property and property group, and
 * holds its value in one of three nullable columns. Each of those four entity types keeps the
 * collection of its rows. The schema comes from this model through a create-if-missing initializer
 * registered during model creation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Common;
using System.Data.Entity;
using System.Data.SQLite.EF6;

namespace SoldeVik.IxdaVan.Statistics
{
    internal sealed class SoldeVikGlobals
    {
        public const string ProductName = "IxdaVan";
        public const string ProductFamily = "SoldeVik";
        public const string ProductTitle = "IxdaVan";
    }

    public class StatisticsEntities : DbContext
    {
        /// <summary>
        /// The flag tells Entity Framework whether disposing the context also disposes the given
        /// connection.
        /// </summary>
        public StatisticsEntities(DbConnection existingConnection, bool contextOwnsConnectionstring)
            : base(existingConnection, contextOwnsConnectionstring)
        { }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
			// Registers an initializer that creates the SQLite schema from the model when the
			// database does not exist; no mappings are configured here, so conventions and the
			// Table attributes decide the schema.
			Database.SetInitializer(new SQLite.CodeFirst.SqliteCreateDatabaseIfNotExists<StatisticsEntities>(modelBuilder));
        }


        public virtual DbSet<Tool> Tools { get; set; }
        public virtual DbSet<Statistic> Statistics { get; set; }
        public virtual DbSet<PropertyGroup> PropertyGroups { get; set; }
        public virtual DbSet<Property> Properties { get; set; }
        public virtual DbSet<Product> Products { get; set; }
    }

    [Serializable]
    [Table("Tools")]
    public class Tool
    {
        public Tool()
        {
            // The empty set lets callers add statistics without a null check; PropertyGroup,
            // Property and Product follow the same pattern.
            Statistics = new HashSet<Statistic>();
        }

        public long ID { get; set; }
        public string Name { get; set; }

        public virtual ICollection<Statistic> Statistics { get; set; }
    }

    [Serializable]
    [Table("Statistics")]
    public class Statistic
    {
        public long ID { get; set; }
        /// <summary>
        /// Each id is named after the class of the navigation property it goes with, for example
        /// PropertyId with Properties.
        /// </summary>
        public long ProductId { get; set; }
        public long ToolId { get; set; }
        public long PropertyId { get; set; }
        public long PropertyGroupId { get; set; }
        /// <summary>
        /// Three nullable value columns let a statistic be stored as an integer, a double or text.
        /// </summary>
        public long? IntValue { get; set; }
        public double? DoubleValue { get; set; }
        public string TextValue { get; set; }
        public DateTime DateUTC { get; set; }

        public virtual Product Product { get; set; }
        public virtual Property Properties { get; set; }
        public virtual PropertyGroup PropertyGroup { get; set; }
        public virtual Tool Tools { get; set; }
    }

    [Serializable]
    [Table("PropertyGroup")]
    public class PropertyGroup
    {
        public PropertyGroup()
        {
            Statistics = new HashSet<Statistic>();
        }

        public long ID { get; set; }
        public string GroupName { get; set; }

        public virtual ICollection<Statistic> Statistics { get; set; }
    }

    [Serializable]
    [Table("Properties")]
    public class Property
    {
        public Property()
        {
            Statistics = new HashSet<Statistic>();
        }

        public long ID { get; set; }
        public string Name { get; set; }

        public virtual ICollection<Statistic> Statistics { get; set; }
    }

    [Serializable]
    [Table("Product")]
    public class Product
    {
        public Product()
        {
            Statistics = new HashSet<Statistic>();
        }

        public long ID { get; set; }
        public string Name { get; set; }
        public long MajorVersion { get; set; }
        public long MinorVersion { get; set; }
        public long Build { get; set; }
        public long Revision { get; set; }

        public virtual ICollection<Statistic> Statistics { get; set; }
    }
}
