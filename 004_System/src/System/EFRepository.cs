/*
 * Wraps an Entity Framework DbContext and one of its DbSets. Insert, Update and Delete only change
 * tracked entities and return the repository, leaving each outcome in Result. Nothing reaches the
 * database until Save calls SaveChanges on Context, so Set must belong to Context. Most methods
 * catch their own failures and raise EfException, while Save records failures in HasError and
 * ErrorResult. The extension class builds repositories from a context or a set and keeps a static
 * keyed list cache.
 */
using Microsoft.CSharp.RuntimeBinder;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace System
{
  /// <summary>
  /// The model argument is an anonymous object naming the entity, set or source involved.
  /// </summary>
  public delegate void EFRepositoryErrorHandler(EFRepositoryErrorTypes type, string message,object model,Exception ex);
  public enum EFRepositoryErrorTypes
  {
    CreateInstance, Insert, Update, Delete, Dispose, Save
  }

  public interface IEFRepository:IDisposable
  {
    void OnExcaption(EFRepositoryErrorTypes type, string message, object model, Exception ex);
  }

  public class EFRepository<C, S> : IEFRepository where C : DbContext where S : class
  {
    
    /// <summary>
    /// With no subscriber, a caught failure shows only in Result.
    /// </summary>
    public event EFRepositoryErrorHandler EfException;

    public void OnExcaption(EFRepositoryErrorTypes type, string message, object model, Exception ex)
    {
      if (EfException != null) EfException(type, message,model, ex);
    }

    public EFRepository()
    {
      try
      {
        var type = typeof(C);
        // CreateInstance finds C by full name in its own assembly, so C needs a public
        // parameterless constructor; Set stays null until assigned.
        this.Context = ((C)type.Assembly.CreateInstance(type.FullName));
      }
      catch (Exception ex)
      {
        // Subscribers can't be attached inside the constructor, so this event is raised with no
        // handler attached; the exception goes on to the caller.
        this.OnExcaption(EFRepositoryErrorTypes.CreateInstance, "Please Check Connection And Try Again.",null, ex);
        throw;
      }
    }

    public EFRepository(C context)
    {
      this.Context = context;
    }

    /// <summary>
    /// set must belong to context, otherwise Save on Context won't write changes made through Set.
    /// </summary>
    public EFRepository(C context,DbSet<S> set):this(context)
    {
      this.Set = set;
    }

    [Newtonsoft.Json.JsonIgnore] // a controller may return the repository itself (InvoiceDtl, InvoiceStateDtl)
    public C Context
    {
      get;
      set;
    }

    [Newtonsoft.Json.JsonIgnore]
    public DbSet<S> Set
    {
      get;
      set;
    }

    /// <summary>
    /// Holds the last outcome: added or updated entities, a bool from Delete, the row count from
    /// Save, or null after a failed insert or update and after queries.
    /// </summary>
    public object Result
    {
      get;set;
    }

    public object Model
    {
      get; set;
    }

    /// <summary>
    /// Set only by Save, so they describe the last Save.
    /// </summary>
    public string ErrorResult { get; set; }
    public bool HasError { get; set; }

    public EFRepository<C, S> Insert(S entity,string message = "Error Insert")
    {
      Result = null;
      try
      {
        // Add marks the entity Added; the row is written on Save.
        Result = Set.Add(entity);  
      }
      catch (Exception ex)
      {
        this.OnExcaption(EFRepositoryErrorTypes.Insert, message,new { Set = Set, Insert = entity }, ex);
      }

      return this;
    }

    public EFRepository<C, S> Insert(List<S> entities, string message = "Error Insert(s)")
    {
      Result = null;
      try
      {
        var inserted = new List<S>();
        
        // Each item goes through the single Insert, which catches its own failure, so the loop
        // goes on. Example: with three entities where the second fails, the list is [e1, null,
        // e3], and one event carries the message Error Insert.
        for (var i = 0; i < entities.Count; i++)
        {
          inserted.Add((dynamic)Insert(entities[i], "Error Insert").Result);
        }

        Result = inserted;
      }
      catch (Exception ex)
      {
        this.OnExcaption(EFRepositoryErrorTypes.Insert, message, new { Set = Set, Inserts = entities }, ex);
      }

      return this;
    }

    /// <summary>
    /// Copies source's values onto entity through To, and Result holds the value that To returned.
    /// </summary>
    public EFRepository<C, S> Update<A>(S entity,A source, string message = "Error Update")
    {
      Result = null;
      try
      {
        
        entity = source.To(entity);
        Result = entity;
      }
      catch (Exception ex)
      {
        this.OnExcaption(EFRepositoryErrorTypes.Update, message, new { Entity = entity, Update = source }, ex);
      }

      return this;
    }

    /// <summary>
    /// Loads every matching row before applying source to each, so a broad filter brings the whole
    /// matching set into memory.
    /// </summary>
    public EFRepository<C, S> Update<A>(Expression<Func<S, bool>> filter, A source, string message = "Error Update(s)")
    {
      Result = null;
      try
      {

        var updated = new List<S>();
        // ToList loads every match once; the changes To makes to these tracked entities are
        // written only on Save.
        var matches = Set.Where(filter).ToList();

        for (var i = 0; i < matches.Count; i++)
        {
          updated.Add((dynamic)Update(matches[i], source, "Error Update").Result);
        }

        Result = updated;
      }
      catch (Exception ex)
      {
        this.OnExcaption(EFRepositoryErrorTypes.Update, message, new { Set = Set, Update = source }, ex);
      }

      return this;
    }

    public bool Any(Expression<Func<S, bool>> filter, string message = "Error Exist(s)")
    {
      Result = null;
      try
      {
        // Any runs the query at once, so a caught failure returns false, the same answer as no
        // match.
        return Set.Any(filter);
      }
      catch (Exception ex)
      {
        this.OnExcaption(EFRepositoryErrorTypes.Update, message, new { Set = Set }, ex);
      }

      return false;
    }

    /// <summary>
    /// Chains one Include per path, for 1 to 11 paths; ("A","B") gives
    /// Set.Include("A").Include("B"). Nothing here is caught.
    /// </summary>
    public IQueryable<S> Include(params string[] paths)
    {
      Result = null;
      if (paths.Length == 1)
        return Set.Include(paths[0]);
      else if (paths.Length == 2)
        return Set.Include(paths[0]).Include(paths[1]);
      else if ( paths.Length == 3)
        return Set.Include(paths[0]).Include(paths[1]).Include(paths[2]);
      else if (paths.Length == 4)
        return Set.Include(paths[0]).Include(paths[1]).Include(paths[2]).Include(paths[3]);
      else if (paths.Length == 5)
        return Set.Include(paths[0]).Include(paths[1]).Include(paths[2]).Include(paths[3])
          .Include(paths[4]);
      else if (paths.Length == 6)
        return Set.Include(paths[0]).Include(paths[1]).Include(paths[2]).Include(paths[3])
          .Include(paths[4]).Include(paths[5]);
      else if (paths.Length == 7)
        return Set.Include(paths[0]).Include(paths[1]).Include(paths[2]).Include(paths[3])
          .Include(paths[4]).Include(paths[5]).Include(paths[6]);
      else if (paths.Length == 8)
        return Set.Include(paths[0]).Include(paths[1]).Include(paths[2]).Include(paths[3])
          .Include(paths[4]).Include(paths[5]).Include(paths[6]).Include(paths[7]);
      else if (paths.Length == 9)
        return Set.Include(paths[0]).Include(paths[1]).Include(paths[2]).Include(paths[3])
          .Include(paths[4]).Include(paths[5]).Include(paths[6]).Include(paths[7])
          .Include(paths[8]);
      else if (paths.Length == 10)
        return Set.Include(paths[0]).Include(paths[1]).Include(paths[2]).Include(paths[3])
          .Include(paths[4]).Include(paths[5]).Include(paths[6]).Include(paths[7])
          .Include(paths[8]).Include(paths[9]);
      else if (paths.Length == 11)
        return Set.Include(paths[0]).Include(paths[1]).Include(paths[2]).Include(paths[3])
          .Include(paths[4]).Include(paths[5]).Include(paths[6]).Include(paths[7])
          .Include(paths[8]).Include(paths[9]).Include(paths[10]);

      // Also reached when no paths are passed.
      throw new Exception("Max Include Path is 11");
    }
    
    public IQueryable<S> Filter(Expression<Func<S, bool>> filter, string message = "Error Exist(s)")
    {
      Result = null;
      try
      {
        // Where is deferred, so database errors happen when the caller enumerates, outside this
        // catch.
        return Set.Where(filter);
      }
      catch (Exception ex)
      {
        this.OnExcaption(EFRepositoryErrorTypes.Update, message, new { Set = Set }, ex);
      }

      return null;
    }
    
    public S Get(Expression<Func<S, bool>> filter, string message = "Error Exist(s)")
    {
      Result = null;
      try
      {
        // FirstOrDefault runs here, so null means either no match or a caught failure.
        return Set.Where(filter).FirstOrDefault();
      }
      catch (Exception ex)
      {
        this.OnExcaption(EFRepositoryErrorTypes.Update, message, new { Set = Set }, ex);
      }

      return null;

    }

    public EFRepository<C, S> Delete(S entity, string message = "Error Delete")
    {

      // Result turns false only if Remove throws, for example for an entity this context does not
      // track.
      Result = true;
      try
      {
        Set.Remove(entity);
      }
      catch (Exception ex)
      {
        Result = false;
        this.OnExcaption(EFRepositoryErrorTypes.Delete, message, new { Entity = entity, Set = Set },ex);
      }

      return this;
    }
    
    public EFRepository<C, S> Delete(Expression<Func<S, bool>> filter, string message = "Error Delete(s)")
    {

      Result = true;
      try
      {
        // No match leaves Result true with nothing removed.
        var matches = Set.Where(filter).ToList();
        Set.RemoveRange(matches);
      }
      catch (Exception ex)
      {
        Result = false;
        this.OnExcaption(EFRepositoryErrorTypes.Delete, message, new { Set = Set }, ex);
      }

      return this;
    }

    public EFRepository<C,S> Save(string message = "Save Changes")
    {
      // Resets the error state so it describes only this call; on success Result is the count from
      // SaveChanges.
      Result = null;
      ErrorResult = null;
      HasError = false;
      try
      {
        Result = Context.SaveChanges();
      }
      catch (Exception ex)
      {
        this.HasError = true;
        this.ErrorResult = ex.TakeError();
      }

      return this;
    }

    public F Fetch<F>() where F: FetchersBase<S>
    {
      var type = typeof(F);
      // F needs a public parameterless constructor; the fetcher shares this Set, so its queries
      // fail once Dispose has run.
      var fetcher = ((F)type.Assembly.CreateInstance(type.FullName));
      fetcher.Set = this.Set;
      return fetcher;
    }

    public EFRepository<C,T> ToSet<T>(DbSet<T> set) where T:class
    {
      this.Result = null;
      // Shares Context, so one Save writes changes from both repositories, and disposing either
      // one disposes the shared context.
      return new EFRepository<C, T>(this.Context, set);
    }
    public void Dispose()
    {
      // Also disposes a context that was passed in by the caller.
      this.Context.Dispose();
    }
  }



  public static class EFExtentionMethods
  {
    public static Dictionary<string, List<object>> CacheItems { get; set; }

    /// <summary>
    /// A non-empty list is stored under a new key and returned; under an existing key it replaces
    /// the stored copy if owerWrite is true, and otherwise the stored copy is returned instead. An
    /// empty or null list returns the stored copy if one exists, and otherwise an empty list.
    /// </summary>
    public static List<T> Cache<T>(this List<T> list, string key, T def, bool owerWrite = true)
    {
      if (list == null) list = new List<T>();
      if (list.Count != 0)
      {
        if (CacheItems == null) CacheItems = new Dictionary<string, List<object>>();
        if (CacheItems.Keys.Contains(key))
        {
          if (owerWrite)
          {
            CacheItems[key] = list.Select(x => x.To<object>()).ToList();
          }
          else
          {
            return CacheItems[key].Select(x => x.To<T>(def)).ToList();
          }
        }
        else
        {
          CacheItems.Add(key, list.Select(x => x.To<object>()).ToList());
          return list;
        }
      }
      else
      {
        if (CacheItems != null && CacheItems.Keys.Contains(key))
        {
          return CacheItems[key].Select(x => x.To(def)).ToList();
        }
      }

      return list;
    }

    public static EFRepository<C, S> EFRepository<C, S>(this C context, DbSet<S> set)
      where C : DbContext where S : class
    {
      return new EFRepository<C, S>(context, set);
    }

    /// <summary>
    /// Calls set once with this context, e.g. ctx.EFRepository(c =&gt; c.DynamicTexts).
    /// </summary>
    public static EFRepository<C, S> EFRepository<C, S>(this C context, Func<C, DbSet<S>> set)
      where C : DbContext where S : class
    {
      return new EFRepository<C, S>(context, set(context));
    }

    /// <summary>
    /// Wraps the set's own context, so changes made through one repository are saved by another
    /// over the same context, or by the context itself. EF6 keeps the owner internal.
    /// </summary>
    public static EFRepository<DbContext, S> EFRepository<S>(this DbSet<S> set) where S : class
    {
      const Reflection.BindingFlags flags = Reflection.BindingFlags.NonPublic | Reflection.BindingFlags.Public | Reflection.BindingFlags.Instance;
      // Depends on the EF6 member names _internalSet, InternalContext and Owner; if a name is not
      // found, the lookup gives null and the chained call throws NullReferenceException.
      var internalSet = typeof(DbSet<S>).GetField("_internalSet", flags).GetValue(set);
      var internalContext = internalSet.GetType().GetProperty("InternalContext", flags).GetValue(internalSet);
      var owner = (DbContext)internalContext.GetType().GetProperty("Owner", flags).GetValue(internalContext);
      return new EFRepository<DbContext, S>(owner, set);
    }

    public static F Fetcher<C, S, F>(this C context, DbSet<S> set, F f = null)
      where C : DbContext where S : class where F : FetchersBase<S>
    {
      // The repository only builds the fetcher and is not kept.
      return (new EFRepository<C, S>(context, set)).Fetch<F>();

    }

  }
}
