/*
 * Database-first Entity Framework context for the PReadEntities connection string, exposing
 * product and property sets and calling the stored function P047. OnModelCreating throws
 * UnintentionalCodeFirstException, so the model must come from the mapping and not from code-first
 * conventions.
 */
namespace Prop.UI.Areas.Services.Models.Publish
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;

    public partial class PReadEntities : DbContext
    {
        public PReadEntities()
            : base("name=PReadEntities")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }

        public virtual DbSet<Product> Products { get; set; }
        public virtual DbSet<Property> Properties { get; set; }
        public virtual DbSet<PropertyImage> PropertyImages { get; set; }
        public virtual DbSet<PropertyValueDtl> PropertyValueDtls { get; set; }
        public virtual DbSet<ProductDtl> ProductDtls { get; set; }
        public virtual DbSet<ProductPubObjectDtl> ProductPubObjectDtls { get; set; }
    
        /// <summary>
        /// A null argument becomes a typed null parameter, so P047 always receives both PubObjectId
        /// and SortMode; its rows are mapped to P047_Result.
        /// </summary>
        public virtual ObjectResult<P047_Result> P047(Nullable<long> pubObjectId, Nullable<int> sortMode)
        {
            var pubObjectIdParameter = pubObjectId.HasValue ?
                new ObjectParameter("PubObjectId", pubObjectId) :
                new ObjectParameter("PubObjectId", typeof(long));
    
            var sortModeParameter = sortMode.HasValue ?
                new ObjectParameter("SortMode", sortMode) :
                new ObjectParameter("SortMode", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<P047_Result>("P047", pubObjectIdParameter, sortModeParameter);
        }
    }
}
