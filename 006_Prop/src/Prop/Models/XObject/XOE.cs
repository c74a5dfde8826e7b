/*
 * Entity Framework 6 context for the X tables, built from the connection string named XOE in the
 * configuration file. OnModelCreating throws, so the model must come from the mapping that
 * connection string names, not from code-first conventions. Each DbSet exposes one table, and
 * GetUser and GetCategories call store functions through the underlying ObjectContext. Extensions
 * opens a new XOE per call and reads XValues through it.
 */
namespace Prop.Models.XObject
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    
    public partial class XOE : DbContext
    {
        public XOE()
            : base("name=XOE")
        {
        }
    
        /// <summary>
        /// Throwing stops EF from deriving a model from these classes; with a database-first
        /// connection string this method is not reached.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<XBrand> XBrands { get; set; }
        public virtual DbSet<XCategoryObjectMap> XCategoryObjectMaps { get; set; }
        public virtual DbSet<XDateTime> XDateTimes { get; set; }
        public virtual DbSet<XFloat> XFloats { get; set; }
        public virtual DbSet<XGroup> XGroups { get; set; }
        public virtual DbSet<XGuid> XGuids { get; set; }
        public virtual DbSet<XImage> XImages { get; set; }
        public virtual DbSet<XLocation> XLocations { get; set; }
        public virtual DbSet<XLong> XLongs { get; set; }
        public virtual DbSet<XObject> XObjects { get; set; }
        public virtual DbSet<XProperty> XProperties { get; set; }
        public virtual DbSet<XString> XStrings { get; set; }
        public virtual DbSet<XText> XTexts { get; set; }
        public virtual DbSet<XValue> XValues { get; set; }
        public virtual DbSet<XWord> XWords { get; set; }
        public virtual DbSet<XTemp> XTemps { get; set; }
        public virtual DbSet<XPriority> XPriorities { get; set; }
        public virtual DbSet<XCategory> XCategories { get; set; }
        public virtual DbSet<XName> XNames { get; set; }
        public virtual DbSet<XTerm> XTerms { get; set; }
    
        /// <summary>
        /// A null user becomes a typed string parameter with no value, since ObjectParameter needs
        /// a type when no value is given; the ObjectResult can be enumerated only once and needs
        /// this context still open.
        /// </summary>
        public virtual ObjectResult<GetUser_Result> GetUser(string user)
        {
            var userParameter = user != null ?
                new ObjectParameter("user", user) :
                new ObjectParameter("user", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<GetUser_Result>("GetUser", userParameter);
        }
    
        /// <summary>
        /// Same null handling as GetUser, for the name parameter of GetCategories.
        /// </summary>
        public virtual ObjectResult<GetCategories_Result> GetCategories(string name)
        {
            var nameParameter = name != null ?
                new ObjectParameter("name", name) :
                new ObjectParameter("name", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<GetCategories_Result>("GetCategories", nameParameter);
        }
    }
}
