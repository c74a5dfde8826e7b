/*
 * Looks up and builds the named entities around an XObject and fills an object's tags, categories,
 * target locations and typed values. ExistExtension answers yes/no questions through EFRepository:
 * it matches trimmed text against a name's XTerm value or checks an object's stored relations.
 * InsertExtentions uses those answers either to fetch a stored entity or to return a newly built
 * one, and to attach related rows to an object without duplicates. NewInstanceL1 turns a loosely
 * typed set of named fields into typed XValue rows, using NewProperty for each field name. Nothing
 * here calls SaveChanges, so new entities are returned or attached for the caller to persist.
 */
using System;
using System.Collections.Generic;

namespace Prop.Models.XObject {
    using System;
    using System.Linq;
    using Prop;

    /// <summary>
    /// Plain result holder; Name, level and visible are nullable, so missing column values can be
    /// held as null.
    /// </summary>
    public class GetCategories_Result {
        public Nullable<long> Name { get; set; }
        public Nullable<int> level { get; set; }
        public Nullable<bool> visible { get; set; }
        public string shape { get; set; }
        public string tLevel { get; set; }
        public string tName { get; set; }
    }
}

namespace Prop.Models.XObject {
    using System;
    using System.Linq;

    /// <summary>
    /// Plain result holder for a user row; only Id is non-nullable.
    /// </summary>
    public class GetUser_Result {
        public long Id { get; set; }
        public string UserIden { get; set; }
        public string UserPass { get; set; }
        public string Key { get; set; }
        public string AdministratorKey { get; set; }
        public string TempClientActivity { get; set; }
        public string Verify { get; set; }
        public string SendVCode { get; set; }

    }

    /// <summary>
    /// Every text-taking check trims its text first, so leading or trailing spaces never cause a
    /// miss, and then tests for exact equality against stored values. The two-text overloads also
    /// require the parent entity's name to equal p.
    /// </summary>
    public static class ExistExtension {

        public static Boolean TermExist(this String s, XOE oe, XTerm current = null) {

            s = s.Trim();
            // Matches XTerm rows on their own Value, not through an XName.
            return EFExtentionMethods.EFRepository<XOE, XTerm>(oe, oe.XTerms).Any(x => x.Value == s, "Error Exist(s)");
        }
        public static Boolean PropertyExist(this String s, XOE oe, XProperty current = null) {

            s = s.Trim();
            return EFExtentionMethods.EFRepository<XOE, XProperty>(oe, oe.XProperties).Include("XName.XTerm").Any(x => x.XName.XTerm.Value == s);
        }
        public static Boolean BrandExist(this String s, XOE oe) {

            s = s.Trim();
            return EFExtentionMethods.EFRepository<XOE, XBrand>(oe, oe.XBrands).Include("XName.XTerm").Any(x => x.XName.XTerm.Value == s);
        }
        public static Boolean NameExist(this String s, XOE oe) {

            s = s.Trim();
            return EFExtentionMethods.EFRepository<XOE, XName>(oe, oe.XNames).Include("XTerm").Any(x => x.XTerm.Value == s);
        }
        public static Boolean WordExist(this String s, XOE oe) {

            s = s.Trim();
            return EFExtentionMethods.EFRepository<XOE, XWord>(oe, oe.XWords).Any(x => x.Value == s, "Error Exist(s)");
        }
        public static Boolean GroupExist(this String s, XOE oe) {

            s = s.Trim();
            return EFExtentionMethods.EFRepository<XOE, XGroup>(oe, oe.XGroups).Include("XName.XTerm").Any(x => x.XName.XTerm.Value == s);
        }
        public static Boolean GroupExist(this String s, String p, XOE oe) {

            s = s.Trim();
            p = p.Trim();
            return EFExtentionMethods.EFRepository<XOE, XGroup>(oe, oe.XGroups).Include("XName.XTerm", "XGroup1.XName.XTerm").Any(x => x.XGroup1.XName.XTerm.Value == p && x.XName.XTerm.Value == s);
        }
        public static Boolean CategoryExist(this String s, XOE oe) {

            s = s.Trim();
            return EFExtentionMethods.EFRepository<XOE, XCategory>(oe, oe.XCategories).Include("XName.XTerm").Any(x => x.XName.XTerm.Value == s);
        }
        public static Boolean CategoryExist(this String s, String p, XOE oe) {

            s = s.Trim();
            p = p.Trim();
            // Example: "Phones".CategoryExist("Electronics", oe) is true only for a category named
            // Phones whose XCategory1 is named Electronics. A Phones category under another parent
            // does not count.
            return EFExtentionMethods.EFRepository<XOE, XCategory>(oe, oe.XCategories).Include("XName.XTerm", "XCategory1.XName.XTerm").Any(x => x.XCategory1.XName.XTerm.Value == p && x.XName.XTerm.Value == s);
        }
        public static Boolean LocationExist(this String s, XOE oe) {
            s = s.Trim();
            return EFExtentionMethods.EFRepository<XOE, XLocation>(oe, oe.XLocations).Include("XName.XTerm").Any(x => x.XName.XTerm.Value == s);
        }
        public static Boolean LocationExist(this String s, String p, XOE oe) {

            s = s.Trim();
            p = p.Trim();
            return EFExtentionMethods.EFRepository<XOE, XLocation>(oe, oe.XLocations).Include("XName.XTerm", "XLocation1.XName.XTerm").Any(x => x.XLocation1.XName.XTerm.Value == p && x.XName.XTerm.Value == s);
        }


        /// <summary>
        /// Compares the trimmed text, with quotes removed as AppendTags stores it, against stored
        /// tag values.
        /// </summary>
        public static Boolean TagExist(this XObject o,String s, XOE oe) {
            s = s.Trim().Replace("\"", "");

            return EFExtentionMethods.EFRepository<XOE, XObject>(oe, oe.XObjects).Any(x => x.Id == o.Id && x.XWords.Any(y => y.Value == s), "Error Exist(s)");
        }

        /// <summary>
        /// Like TagExist, these object-level checks query the stored object by o.Id, so they see
        /// only saved relations. Items added to o's in-memory collections but not yet saved are
        /// invisible to them.
        /// </summary>
        public static Boolean CategoryExist(this XObject o, String s, XOE oe) {
            s = s.Trim();
            return EFExtentionMethods.EFRepository<XOE, XObject>(oe, oe.XObjects).Include("XCategoryObjectMaps.XCategory.XName.XTerm").Any(x => x.Id == o.Id && x.XCategoryObjectMaps.Any(y => y.XCategory.XName.XTerm.Value == s));
        }
        /// <summary>
        /// Compares the map's Category key directly with id, so no names are involved.
        /// </summary>
        public static Boolean CategoryExist(this XObject o, Int64 id, XOE oe) {
            return EFExtentionMethods.EFRepository<XOE, XObject>(oe, oe.XObjects).Include("XCategoryObjectMaps").Any(x => x.Id == o.Id && x.XCategoryObjectMaps.Any(y => y.Category == id));
        }

        public static Boolean TargetLocationExist(this XObject o, String s, XOE oe) {
            s = s.Trim();
            return EFExtentionMethods.EFRepository<XOE, XObject>(oe, oe.XObjects).Include("XLocations.XName.XTerm").Any(x => x.Id == o.Id && x.XLocations.Any(y => y.XName.XTerm.Value == s));
        }
        public static Boolean TargetLocationExist(this XObject o, Int64 id, XOE oe) {

            // Compares each linked location's Name key with id.
            return EFExtentionMethods.EFRepository<XOE, XObject>(oe, oe.XObjects).Include("XLocations").Any(x => x.Id == o.Id && x.XLocations.Any(y => y.Name == id));
        }
    }



    /// <summary>
    /// Each method here either changes the given XObject and returns it for chaining, or returns an
    /// XCategory, XLocation, XGroup, XProperty or XBrand that is either already stored or newly
    /// built and not yet saved.
    /// </summary>
    public static class InsertExtentions {

        public static XObject AppendTags(this XObject o, List<String> tags, XOE xoe) {

            foreach (var t in tags) {
                // The stored check misses tags added earlier in this same call, so the in-memory
                // check is what removes duplicates within tags. Example: ["red", " \"red\" "] adds
                // one XWord "red", because the second entry cleans to "red" and is then found in
                // o.XWords.
                if (!o.TagExist(t, xoe) && !o.XWords.Any(x => x.Value == t.Trim().Replace("\"", ""))) {
                    // New words get weight 90. The stored value is trimmed and stripped of double
                    // quotes, which matches what TagExist compares against.
                    o.XWords.Add(new XWord() { Value = t.Trim().Replace("\"","") , XValue = new XValue() { Weight = 90}});
                }
            }
            return o;
        }

        public static XObject AppendCategories(this XObject o, List<Int64> cats, XOE xoe) {
            var modified = false;
            
            for (int i = 0; i < cats.Count; i++) {
                var id = cats[i];
                // Uses the same two checks as AppendTags: first the stored maps by id, then the
                // maps already added to o.XCategoryObjectMaps.
                if (!o.CategoryExist(id, xoe) && !o.XCategoryObjectMaps.Any(x => x.Category == id)) {
                    o.XCategoryObjectMaps.Add(new XCategoryObjectMap() { Category = id});
                    modified = true;
                }
            }
            // Weights are renumbered over all maps, old and new, but only when something was
            // added. Example: two existing maps plus one new map get weights 1, 2 and 3 in the
            // collection's enumeration order. With nothing added, the existing weights stay as
            // they were.
            if (modified) {
                int weight = 1;
                foreach (var item in o.XCategoryObjectMaps) {
                    item.Weight = (weight++);
                }
            }
            return o;
        }

        public static XObject AppendTargetLocations(this XObject o, List<Int64> locs, XOE xoe) {
            for (int i = 0; i < locs.Count; i++) {
                var id = locs[i];
                // The check reads the stored relation. The location added is the stored XLocation
                // whose Name key equals id, fetched through Get.
                if (!o.TargetLocationExist(id, xoe)) {
                    var location = EFExtentionMethods.EFRepository<XOE, XLocation>(xoe, xoe.XLocations).Get(x => x.Name == id, "Error Exist(s)");
                    o.XLocations.Add(location);
                }
            }
            return o;
        }

        /// <summary>
        /// Returns a stored category when one matches, otherwise a new one, so two calls with the
        /// same new name before saving give two separate objects. Example: NewCategory("Phones",
        /// "Electronics"), with Electronics stored and no Phones under it, returns a new XCategory
        /// whose XCategory1 is the stored Electronics.
        /// </summary>
        public static XCategory NewCategory(this XOE xoe, String name, String parent = null) {
            name = name.Trim().Replace("\"", "");
            if(!String.IsNullOrEmpty(parent)) {
                parent = parent.Trim().Replace("\"", "");
            }
            
            var parentName = new XName();
            var parentCategory = new XCategory();
            // A parent name with no stored category gets a new parent built here. The placeholder
            // objects above matter only when parent is non-empty, because XCategory1 is set to
            // null otherwise.
            if(!String.IsNullOrEmpty(parent) && !parent.CategoryExist(xoe)) {
                parentName = new XName() { XTerm = new XTerm() { XValue = new XValue(), Value = parent.Replace("\"", "") } };
                parentCategory = new XCategory() { XName = parentName };
            }
            else if(!String.IsNullOrEmpty(parent)) {
                parentCategory = EFExtentionMethods.EFRepository<XOE, XCategory>(xoe, xoe.XCategories).Get(x => x.XName.XTerm.Value == parent, "Error Exist(s)");
            }
            // Without a parent, existence is checked by name across all categories. With a parent,
            // it is checked only under that parent, so the same name can exist under different
            // parents.
            if (
                (String.IsNullOrEmpty(parent) && !name.CategoryExist(xoe)) ||
                (!String.IsNullOrEmpty(parent) && !name.CategoryExist(parent, xoe))
                ) {
                return new XCategory() {XCategory1 = String.IsNullOrEmpty(parent)?null:parentCategory,XName = new XName() { XTerm = new XTerm() { XValue = new XValue(), Value = name.Replace("\"", "") } } };
            }

            else {
               // With a parent, the stored category is looked up under that parent.
               return EFExtentionMethods.EFRepository<XOE, XCategory>(xoe, xoe.XCategories).Get(x => x.XName.XTerm.Value == name.Replace("\"", "") && (String.IsNullOrEmpty(parent) || x.XCategory1.XName.XTerm.Value == parent), "Error Exist(s)");
            }
        }

        /// <summary>
        /// Follows NewCategory step for step, using XLocation and XLocation1; a new location stores
        /// the cleaned name.
        /// </summary>
        public static XLocation NewLocation(this XOE xoe, String name, Double priority = 1d, String parent = null) {
            name = name.Trim().Replace("\"", "");
            if(!String.IsNullOrEmpty(parent)) {
                parent = parent.Trim().Replace("\"", "");
            }
            var parentName = new XName();
            var parentLocation = new XLocation();
            if(!String.IsNullOrEmpty(parent) && !parent.LocationExist(xoe)) {
                parentName = new XName() { XTerm = new XTerm() { XValue = new XValue(), Value = parent } };
                parentLocation = new XLocation() { XName = parentName };
            }
            else if(!String.IsNullOrEmpty(parent)) {
                parentLocation = EFExtentionMethods.EFRepository<XOE, XLocation>(xoe, xoe.XLocations).Get(x => x.XName.XTerm.Value == parent, "Error Exist(s)");
            }
            if (
                (String.IsNullOrEmpty(parent) && !name.LocationExist(xoe)) ||
                (!String.IsNullOrEmpty(parent) && !name.LocationExist(parent,xoe))
                ) {
                return new XLocation() { XLocation1 = String.IsNullOrEmpty(parent) ? null : parentLocation, XName = new XName() { XTerm = new XTerm() { XValue = new XValue(), Value = name } } };
            }

            else {
                return EFExtentionMethods.EFRepository<XOE, XLocation>(xoe, xoe.XLocations).Get(x => x.XName.XTerm.Value == name && (String.IsNullOrEmpty(parent) || x.XLocation1.XName.XTerm.Value == parent), "Error Exist(s)");
            }
        }

        /// <summary>
        /// Uses the same lookup-or-build flow as NewCategory, for XGroup and its XGroup1 parent.
        /// </summary>
        public static XGroup NewGroups(this XOE xoe, String name, Double priority = 1d, String parent = null) {
            name = name.Trim().Replace("\"", "");
            if(!String.IsNullOrEmpty(parent)) {
                parent = parent.Trim().Replace("\"", "");
            }
            var parentName = new XName();
            var parentGroup = new XGroup();
            if(!String.IsNullOrEmpty(parent) && !parent.GroupExist(xoe)) {
                parentName = new XName() { XTerm = new XTerm() { XValue = new XValue(), Value = parent } };
                parentGroup = new XGroup() { XName = parentName };
            }
            else if(!String.IsNullOrEmpty(parent)) {
                parentGroup = EFExtentionMethods.EFRepository<XOE, XGroup>(xoe, xoe.XGroups).Get(x => x.XName.XTerm.Value == parent, "Error Exist(s)");
            }
            if (
                (String.IsNullOrEmpty(parent) && !name.GroupExist(xoe)) ||
                  (!String.IsNullOrEmpty(parent) && !name.GroupExist(parent, xoe))
                ) {
               
                return new XGroup() { XGroup1 = String.IsNullOrEmpty(parent) ? null : parentGroup, XName = new XName() { XTerm = new XTerm() { XValue = new XValue(), Value = name } } };
            }

            else {
                return EFExtentionMethods.EFRepository<XOE, XGroup>(xoe, xoe.XGroups).Get(x => x.XName.XTerm.Value == name && (String.IsNullOrEmpty(parent) || x.XGroup1.XName.XTerm.Value == parent), "Error Exist(s)");
            }
        }

        /// <summary>
        /// Returns the stored property with this cleaned name, or a new XProperty with a fresh
        /// XName, XTerm and XValue. Properties have no parent, so the name alone decides.
        /// </summary>
        public static XProperty NewProperty(this XOE xoe, String name) {
            name = name.Trim().Replace("\"", "");
           if(!name.PropertyExist(xoe)) {
                return new XProperty() { XName = new XName() { XTerm = new XTerm() { XValue = new XValue(), Value = name.Replace("\"", "")  } } };
            }

            else  {
                return EFExtentionMethods.EFRepository<XOE, XProperty>(xoe, xoe.XProperties).Get(x => x.XName.XTerm.Value == name.Trim(), "Error Exist(s)");
            }
        }

        /// <summary>
        /// Works like NewProperty, but a new brand also gets an XImage holding image, which
        /// defaults to a fixed SVG path. When a brand is already stored, it is returned as is and
        /// image is ignored.
        /// </summary>
        public static XBrand NewBrand(this XOE xoe, String name, String image = "/images/shapes/bodoo.svg") {
            name = name.Trim().Replace("\"", "");
            if (!name.BrandExist(xoe)) {
                return new XBrand() { XName = new XName() { XTerm = new XTerm() { XValue = new XValue(), Value = name.Replace("\"", "") } }, XImage = new XImage() { XValue = new XValue(), Value = image } };
            }

            else {
                return EFExtentionMethods.EFRepository<XOE, XBrand>(xoe, xoe.XBrands).Get(x => x.XName.XTerm.Value == name.Trim(), "Error Exist(s)");
            }
        }

        /// <summary>
        /// Converts each named field of values into a typed XValue on obj, all with weight 10.
        /// Fields go through the review handler first when a "Key" field is present.
        /// </summary>
        public static XObject NewInstanceL1(this XObject obj, Object values, XOE xoe) {
            // When the converted field list is empty, obj comes back unchanged.
            var fields = values.To<CommunicationBase>(new CommunicationBase());

            if (fields.Count > 0) {
                Guid key = Guid.Empty;
                // Takes the first branch that matches, so the order of branches decides the stored
                // type. A property whose name starts with "Temp" is kept as text in XTemp before
                // any type test. After that come Boolean; then byte, short, Int32, Int64 and
                // Single, each tried only when the value's text has no "."; then float, Double,
                // decimal, DateTime and Guid; then strings. Every XValue gets weight 10.
                Action<Object,XProperty> addValue = new Action<object, XProperty>((value, property)=>{
                    if(property.XName.XTerm.Value.StartsWith("Temp")) {
                        obj.XValues.Add(new XValue() { Weight = 10, XProperty = property ,XTemp = new XTemp() { Value = value.ToString()  } });
                    }
                    else if(value.Is<Boolean>(false)) {
                        var flag = value.To(false);
                        obj.XValues.Add(new XValue() { Weight = 10, Flag = flag, XProperty = property });
                    }
                    else if(value.ToString().IndexOf(".") == -1 && value.Is<byte>((byte)0)) {
                        var number = value.To((byte)0);
                        obj.XValues.Add(new XValue() { Weight = 10, XProperty = property, XLong = new XLong() { Value =number } });
                    }
                    else if(value.ToString().IndexOf(".") == -1 && value.Is<short>(short.MinValue)) {
                        var number = value.To((short)0);
                        obj.XValues.Add(new XValue() { Weight = 10, XProperty = property, XLong = new XLong() { Value = number } });
                    }
                    else if(value.ToString().IndexOf(".") == -1 && value.Is<Int32>(Int32.MinValue)) {
                        var number = value.To(0);
                        obj.XValues.Add(new XValue() { Weight = 10, XProperty = property, XLong = new XLong() { Value = number } });
                    }
                    else if(value.ToString().IndexOf(".") == -1 && value.Is<Int64>(Int64.MinValue)) {
                        var number = value.To((long)0);
                        obj.XValues.Add(new XValue() { Weight = 10, XProperty = property, XLong = new XLong() { Value = number } });
                    }
                    else if(value.ToString().IndexOf(".") == -1 && value.Is<Single>(Single.MinValue)) {
                        var number = value.To(0F);
                        obj.XValues.Add(new XValue() { Weight = 10, XProperty = property, XFloat = new XFloat() { Value = number } });
                    }
                    else if(value.Is<float>(float.MinValue)) {
                        var number = value.To(0F);
                        obj.XValues.Add(new XValue() { Weight = 10, XProperty = property, XFloat = new XFloat() { Value = number } });
                    }
                    else if(value.Is<Double>(Double.MinValue)) {
                        var number = value.To(0D);
                        obj.XValues.Add(new XValue() { Weight = 10, XProperty = property, XFloat = new XFloat() { Value = number } });
                    }
                    else if(value.Is<decimal>(decimal.MinValue)) {
                        var number = value.To(0.0M);
                        // XFloat holds a double, so the decimal is cast to double before it is
                        // stored.
                        obj.XValues.Add(new XValue() { Weight = 10, XProperty = property, XFloat = new XFloat() { Value = (double)number } });
                    }
                    else if(value.Is<DateTime>(default(DateTime))) {
                        var date = value.To(default(DateTime));
                        obj.XValues.Add(new XValue() { Weight = 10, XProperty = property, XDateTime = new XDateTime() { Value = date } });
                    }
                    else if(value.Is<Guid>(default(Guid))) {
                        var guid = value.To(default(Guid));
                        obj.XValues.Add(new XValue() { Weight = 10, XProperty = property, XGuid = new XGuid() { Value = guid } });
                    }
                    else if(value.Is<String>("") && value.ToString() == "False") {
                        obj.XValues.Add(new XValue() { Weight = 10, Flag = false, XProperty = property});

                    }
                    else if(value.Is<String>("") && value.ToString() == "True") {
                        obj.XValues.Add(new XValue() { Weight = 10, Flag = true, XProperty = property});

                    }
                    else if(value.Is<String>("")) {
                        var text = value.To(String.Empty);
                        // Text over 700 characters goes to XText with quotes removed. Text of 700
                        // characters or fewer goes to XString, which also has the "#[NULL]" marker
                        // removed. Example: a 701-character description becomes an XText, and a
                        // 20-character title becomes an XString.
                        if(text.Length > 700)
                        {
                            obj.XValues.Add(new XValue() { Weight = 10, XProperty = property, XText = new XText() { Value = text.Replace("\"" ,"")} });
                        }
                        else {
                            obj.XValues.Add(new XValue() { Weight = 10, XProperty = property, XString = new XString() { Value = text.Replace("#[NULL]","").Replace("\"", "") } });
                        }
                       
                    }
                });
                // A "Key" field must hold Guid text, because Guid.Parse throws FormatException
                // otherwise. A handler must also already be registered under that Guid through
                // AppendKey for Watch's lookup to succeed. Watch rewrites each field's Name and
                // Value before anything is stored.
                if (fields.Any(x => x.Name == "Key")) {
                    key = Guid.Parse(fields.Where(x => x.Name == "Key").FirstOrDefault().Value.ToString());
                    fields = XSecurity.Watch(key, obj.Id, fields);
                }

                // Each field name goes through NewProperty, which means one lookup per field. The
                // Key field itself is stored like the rest unless the handler changed it.
                foreach (var field in fields) {
                    // A field with a null value is treated as a group. Every child value is stored
                    // under the parent field's property; children with null values are skipped.
                    if(field.Value != null && !String.IsNullOrEmpty(field.Name)) {
                        var prop = xoe.NewProperty(field.Name);
                        addValue(field.Value, prop);
                    }
                    else if(((CommunicationBase)field).Count > 0 && !String.IsNullOrEmpty(field.Name)) {
                        var prop = xoe.NewProperty(field.Name);
                        foreach (var child in (CommunicationBase)field) {
                            var value = child.Value;
                            if (value != null) addValue(value, prop);
                        }
                    }
                }
            }
            return obj;
        }
        /// <summary>
        /// Removes obj's values for every property named in values. Property lookup calls
        /// NewProperty, which may return new unsaved properties, and those match no values.
        /// </summary>
        public static XObject ClearProperties(this XObject obj, Object values, XOE xoe) {
            var fields = values.To<CommunicationBase>(new CommunicationBase());
            
            if (fields.Count > 0) {
                Action<Object, XProperty> removeValues = new Action<object, XProperty>((value, property) => {

                // Candidates come from xoe.XValues whose Property key equals property.Name. ToList
                // runs that query once, before any Remove touches obj.XValues. Candidates that are
                // not in obj.XValues are simply not removed.
                foreach(var v in xoe.XValues.Where(x => x.Property == property.Name).ToList()) {
                            obj.XValues.Remove(v);
                        }
                    });
                foreach (var field in fields) {
                    if(field.Value != null && !String.IsNullOrEmpty(field.Name)) {
                        var prop = xoe.NewProperty(field.Name.Replace("\"",""));
                        removeValues(field.Value, prop);
                    }
                    else if (((CommunicationBase)field).Count > 0 && !String.IsNullOrEmpty(field.Name)) {
                        var prop = xoe.NewProperty(field.Name.Replace("\"", ""));
                        foreach (var child in (CommunicationBase)field) {
                            removeValues(child.Value, prop);
                        }
                    }
                }
            }
            return obj;
        }

    }
}
