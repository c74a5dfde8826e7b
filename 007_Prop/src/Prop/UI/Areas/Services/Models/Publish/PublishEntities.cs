/*
 * Database-first Entity Framework context for the PublishEntities connection string, used by the
 * geometry and material controllers. It exposes geometry, material, texture, position, placeholder
 * and publish-object sets. OnModelCreating throws UnintentionalCodeFirstException, so the model
 * comes from the mapping and never from code-first conventions.
 */
namespace Prop.UI.Areas.Services.Models.Publish
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public partial class PublishEntities : DbContext
    {
        public PublishEntities()
            : base("name=PublishEntities")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<Geometry> Geometries { get; set; }
        public virtual DbSet<GeometryMaterial> GeometryMaterials { get; set; }
        public virtual DbSet<Material> Materials { get; set; }
        public virtual DbSet<MaterialTexture> MaterialTextures { get; set; }
        public virtual DbSet<PlaceHolder> PlaceHolders { get; set; }
        public virtual DbSet<Position> Positions { get; set; }
        public virtual DbSet<PubObjectRef> PubObjectRefs { get; set; }
        public virtual DbSet<PubObject> PubObjects { get; set; }
        public virtual DbSet<PubObjectType> PubObjectTypes { get; set; }
        public virtual DbSet<Texture> Textures { get; set; }
    }
}
