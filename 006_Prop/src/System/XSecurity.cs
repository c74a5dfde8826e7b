using Prop;
using System.Collections.Generic;
using System.Linq;

namespace System
{
    public class XSecurity
    {
        /// <summary>
        /// This registry is static and shared by every XKeyBase instance for the life of the
        /// process. It stays null until the first AppendKey call.
        /// </summary>
        protected static Dictionary<Guid, XKeySecurtyReviewHandle> keys { get; set; }
        
        /// <summary>
        /// Replaces each field's Name and Value in place with what the registered handler returns.
        /// An unregistered key throws KeyNotFoundException.
        /// </summary>
        public static CommunicationBase Watch(Guid key, Int64 obj, CommunicationBase data)
        {
            foreach (var field in (List<ICommunication>)data) {
                var temp = keys[key](obj, (CommunicationBase)field);
                field.Name = temp.Name;
                field.Value = temp.Value;
            }
            return data;
        }
        public static CommunicationBase Pick(Guid key, Int64 obj, CommunicationBase data)
        {
            // Only the first field is reviewed, so empty data throws.
            var temp = keys[key](obj, (CommunicationBase)((List<ICommunication>)data)[0]);
            return temp;
        }
        public static CommunicationBase Pack(Guid key, Int64 obj, CommunicationBase data)
        {
            var temp = keys[key](obj, data);

            return temp;
        }

    }


    public class XKeyBase : XSecurity
    {
        public XKeySecurtyReviewHandle onReview;
        protected void AppendKey(Guid Ukey, XKeySecurtyReviewHandle key) {
            if(keys == null) keys = new Dictionary<Guid, XKeySecurtyReviewHandle>();
            // Registering the same Guid again replaces the earlier handler instead of throwing.
            if(!keys.Keys.Contains(Ukey)) {
                keys.Add(Ukey, key);
            }
            else {
                keys[Ukey] = key;
            }
        }
    }

    public class SampleXKeyBase : XKeyBase {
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
