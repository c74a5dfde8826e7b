/*
 * Base for query objects over one entity set; Fetch creates them through the parameterless
 * constructor and then assigns Set, which every query here reads.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace System
{
  public class FetchersBase<Entity> where Entity : class
  {
    public DbSet<Entity> Set { get; set; }
    public FetchersBase(DbSet<Entity> set)
    {
      this.Set = set;
    }

    public FetchersBase()
    {
    }

    public virtual FetchersBase<Entity> NewInstance()
    {
      // Unless overridden, returns a plain FetchersBase sharing Set, not the subclass.
      return new FetchersBase<Entity>(this.Set);
    }

    public virtual IEnumerable<Entity> All()
    {
      return Set.Select(x => x);
    }
  }
}
