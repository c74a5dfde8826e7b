/*
 * Defines an Entity Framework 6 context with one set of text rows, each holding a Farsi and an
 * English text under an enum name.
 */
namespace Prop.Foundation.Resources.Dynamic
{
  using System.Data.Entity;
  using System.Data.Entity.Infrastructure;

  public class DynamicEntities : DbContext
  {
    public DynamicEntities()
        : base("name=DynamicEntities")
    {
    }

    protected override void OnModelCreating(DbModelBuilder modelBuilder)
    {
      // Throwing here stops Code First from building the model, so the context must get its model
      // from the named connection string.
      throw new UnintentionalCodeFirstException();
    }

    public virtual DbSet<DynamicText> DynamicTexts { get; set; }
  }

  public class DynamicText
  {
    public int DynamicText_Id { get; set; }
    public string DynamicText_Farsi { get; set; }
    public string DynamicText_English { get; set; }
    public string DynamicText_EnumName { get; set; }
  }
}
