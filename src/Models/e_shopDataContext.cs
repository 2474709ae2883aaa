/*
 * Maps four database tables to classes through LINQ to SQL attributes and exposes them through one
 * data context. The context's constructor reads the "e_shop" connection string, asks
 * DbProviderFactories for the factory registered under its provider name, and hands the new, still
 * closed connection to DataContext. Configuration alone therefore decides which database provider
 * is used.
 */
using System.Configuration;
using System.Data.Common;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace laptopDeals.Models
{
    public class e_shopDataContext : DataContext
    {
        /// <summary>
        /// The DataContext base constructor fills each public Table&lt;T&gt; field, so these need
        /// no assignment here.
        /// </summary>
        public Table<user> users;
        public Table<Product> Products;
        public Table<Category> Categories;
        public Table<order> orders;

        public e_shopDataContext() : base(Connect(ConfigurationManager.ConnectionStrings["e_shop"])) { }

        static DbConnection Connect(ConnectionStringSettings settings)
        {
            // A missing "e_shop" entry gives null settings, so this line throws
            // NullReferenceException.
            var connection = DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection();
            connection.ConnectionString = settings.ConnectionString;
            return connection;
        }
    }

    /// <summary>
    /// A [Table] or [Column] with no Name maps to a table or column named exactly as the class or
    /// property.
    /// </summary>
    [Table]
    public class user
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public string username { get; set; }
        [Column] public string password { get; set; }
        [Column] public string email_address { get; set; }
        [Column] public string phone_no { get; set; }
        [Column] public string role { get; set; }
    }

    [Table]
    public class Product
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int pid { get; set; }
        [Column] public string name { get; set; }
        [Column] public string price { get; set; }
        [Column] public string category { get; set; }
        [Column] public string description { get; set; }
    }

    [Table]
    public class Category
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int cid { get; set; }
        [Column] public string name { get; set; }
    }

    [Table]
    public class order
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int key { get; set; }
        [Column] public int cid { get; set; }
        [Column] public int pid { get; set; }
        [Column] public int quantity { get; set; }
        [Column] public int total { get; set; }
    }
}
