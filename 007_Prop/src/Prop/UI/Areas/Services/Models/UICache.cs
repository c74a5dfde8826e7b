/*
 * Process-wide paged store of CommunicationBase items grouped by Guid key. Add appends a batch
 * under a key and partition, and Get returns one page of a key's items in insertion order. Both
 * methods work under a single lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Prop.UI.Areas.Services.Models
{
    public class UICache
    {
        public static List<UICacheItem> Items { get; set; }
     
        public static Dictionary<string, Guid> ConstKeys { get; set; }
        // requests add to and read Items at once: under this lock
        static readonly object sync = new object();

        /// <summary>
        /// Page is zero-based: page 2 with count 10 skips 20 matches and returns the next ten. The
        /// result is a new list, so callers can read it outside the lock.
        /// </summary>
        public static List<CommunicationBase> Get(Guid key, int page, int count)
        {
            lock (sync)
            {
                if (Items == null) return new List<CommunicationBase>();
                return Items.Where(x=>x.CacheKey==key).Select(x => x.Item).Skip(page * count).Take(count).ToList();
            }
        }

        public static void Add(Guid key, long partition, List<CommunicationBase> coms)
        {
            lock (sync)
            {
                // Created lazily inside the lock, so two first calls cannot each install their own
                // list.
                if (Items == null) Items = new List<UICacheItem>();
                foreach (var item in coms)
                {
                    Items.Add(new UICacheItem
                    {
                        CacheKey = key,
                        CachePartition = partition,
                        Item = item
                    });
                }
            }
        }
    }
    public class UICacheItem
    {
        public Guid CacheKey { get; set; }
        public long CachePartition { get; set; }
        public CommunicationBase Item { get; set; }
    }
}
