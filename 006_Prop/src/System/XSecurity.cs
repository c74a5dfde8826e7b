/*
 * Keeps a process-wide map from Guid keys to review handlers and runs data through the handler for
 * a given key. Subclasses register handlers with AppendKey before Watch, Pick or Pack is called
 * with that key. The map is static, so every subclass shares it.
 */
using Prop;
using System.Collections.Generic;
using System.Linq;

namespace System
{
    public class XSecurity
    {
        /// <summary>
        /// Null until the first AppendKey call. Lookups use the indexer, which throws
        /// KeyNotFoundException for a key that was never registered.
        /// </summary>
        protected static Dictionary<Guid, XKeySecurtyReviewHandle> keys { get; set; }
        
        /// <summary>
        /// Changes the fields of data in place and returns that same object.
        /// </summary>
        public static CommunicationBase Watch(Guid key, Int64 obj, CommunicationBase data)
        {
            foreach (var field in data) {
                var reviewed = keys[key](obj, (CommunicationBase)field);
                field.Name = reviewed.Name;
                field.Value = reviewed.Value;
            }
            return data;
        }
        /// <summary>
        /// Reviews only the first element of data.
        /// </summary>
        public static CommunicationBase Pick(Guid key, Int64 obj, CommunicationBase data)
        {
            return keys[key](obj, (CommunicationBase)data[0]);
        }
        /// <summary>
        /// Passes the whole collection to the handler in one call.
        /// </summary>
        public static CommunicationBase Pack(Guid key, Int64 obj, CommunicationBase data)
        {
            return keys[key](obj, data);
        }

    }


    public class XKeyBase : XSecurity
    {
        public XKeySecurtyReviewHandle onReview;
        /// <summary>
        /// Adds or replaces, so the most recently registered handler for a key wins.
        /// </summary>
        protected void AppendKey(Guid key, XKeySecurtyReviewHandle handler) {
            if(keys == null) keys = new Dictionary<Guid, XKeySecurtyReviewHandle>();
            if(!keys.Keys.Contains(key)) {
                keys.Add(key, handler);
            }
            else {
                keys[key] = handler;
            }
        }
    }

    public class SampleXKeyBase : XKeyBase {
        /// <summary>
        /// Created once per process, so the key differs on each run.
        /// </summary>
        static readonly Guid SampleKey = Guid.NewGuid();
        public SampleXKeyBase()
        {
            // This handler returns its input unchanged. Every construction registers it under the
            // same Guid, replacing the earlier one.
            onReview = new XKeySecurtyReviewHandle((long obj, CommunicationBase com) => { return com; });
            AppendKey(SampleKey, onReview);
        }
    }
    
}
