/*
 * Answers XObject searches for a web API. Search first copies each filter field from its short
 * alias and resolves the partition. It then narrows a query of objects by category, by property
 * flag and by search term, removes repeats, orders by priority and cuts out one page. For the
 * page's objects it loads their values, plus the category maps, into memory, and a local GetValue
 * closure turns each requested output name into text. Each page row becomes an XOBJModel holding
 * the id, its category names and one string per output, and rows missing a required output are
 * dropped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Http;
using Prop.Models.XObject;
using Prop.Models.XObject.Helpers;
using Prop.UI.Areas.Admin.Models.XObj;
using Prop.UI.Areas.Services.Models;

namespace Prop.UI.Areas.Services.Controllers
{
    /// <summary>
    /// Only Search is overridden here; it returns the models for one page, or null when the
    /// UserPass check refuses the request.
    /// </summary>
    public class XObjsController : ApiBaseController<XOBJModel, XObjsFilter, Nan, NanEnum, long>
    {
        public XObjsController()
        {
            DisableSecurity = true;
        }

        protected override IEnumerable<XOBJModel> Search(XObjsFilter f)
        {
            int? part;
            var xoe = new XOE();
            var page = new List<XOBJModelHelper>();

            // Each long-named field is passed through To with its one-letter counterpart (c, i, p,
            // s, o) as the argument, so the rest of the method reads only the long names.
            f.PageCount = f.PageCount.To<int?>(f.c);
            f.PageIndex = f.PageIndex.To<int?>(f.i);
            f.Partition = f.Partition.To(f.p);
            f.SearchTerm = f.SearchTerm.To(f.s);
            f.Output = f.Output.To(f.o);

            // Asking for any output whose name contains UserPass requires f.key to equal Ut.SPKey,
            // and otherwise the method returns null rather than an empty list. The match ignores
            // case and runs after the ? and ! markers are removed. Because IndexOf is a substring
            // test, a name such as "!UserPassword?" is caught as well.
            if ((f.Output ?? "").Replace("?", "").Replace("!", "").IndexOf("UserPass", StringComparison.OrdinalIgnoreCase) != -1 && f.key != Ut.SPKey)
            {
                return null;
            }

            // part stays null for "All", which turns off the partition tests further down. A
            // number above 10000 is used as is, so "20001" gives 20001. Anything else goes through
            // Enum.Parse on Partitions, which takes a member name or a numeric string (so "500"
            // gives 500) and throws for an unknown name.
            part = null;
            if (f.Partition != "All")
            {
                if (f.Partition.To(0) > 10000)
                {
                    part = f.Partition.To(0);
                }
                else
                    part = (int) Enum.Parse(typeof (Partitions), f.Partition.To("Temp"));
            }


            // The starting set is every XObject with XPriority and XCategoryObjectMaps included,
            // because the priority ordering and GetCats read those two navigations.
            IEnumerable<XObject> xobjs = xoe.EFRepository(xoe.XObjects).Include("XPriority", "XCategoryObjectMaps")
                .Select(x => x);
            if (!string.IsNullOrEmpty(f.cat))
            {
                // Each listed category adds its own join, so an object must be mapped to all of
                // them: "3,7" keeps only objects that are in both category 3 and category 7. A "!"
                // is stripped and has no other effect here. catId is declared inside the loop, so
                // each deferred Where keeps its own id.
                var catList = f.cat.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < catList.Length; i++)
                {
                    var catId = catList[i].Replace("!", "").To(0);
                    xobjs = xobjs.Join(xoe.XCategoryObjectMaps, obj => obj.Id, cat => cat.Object,
                            (obj, cat) => new {obj, cat})
                        .Where(b => b.cat.Category == catId)
                        .Select(b => b.obj);
                }
            }
            if (!string.IsNullOrEmpty(f.f))
            {
                var fields = f.f.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < fields.Length; i++)
                {
                    var name = fields[i].Replace("!", "").Replace("@", "");
                    // The prefix picks the rule: "!Color" needs a Color value whose Flag is set
                    // and false, "@Color" needs any Color value, and plain "Color" needs a Flag
                    // that is set and true. As with categories, several fields combine as AND.
                    if (fields[i].IndexOf("!") == 0)
                    {
                        xobjs = xobjs.Join(xoe.XValues.Include("XProperty.XName.XTerm"), obj => obj.Id,
                                val => val.Object, (obj, val) => new {obj, val})
                            .Where(b => b.val.Flag.HasValue && !b.val.Flag.Value && b.val.XProperty.XName.XTerm.Value == name)
                            .Select(b => b.obj);
                    }
                    else if (fields[i].IndexOf("@") == 0)
                    {
                        xobjs = xobjs.Join(xoe.XValues.Include("XProperty.XName.XTerm"), obj => obj.Id,
                                val => val.Object, (obj, val) => new {obj, val})
                            .Where(b => b.val.XProperty != null && b.val.XProperty.XName.XTerm.Value == name)
                            .Select(b => b.obj);
                    }
                    else
                    {
                        xobjs = xobjs.Join(xoe.XValues.Include("XProperty.XName.XTerm"), obj => obj.Id,
                                val => val.Object, (obj, val) => new {obj, val})
                            .Where(
                                b => b.val.Flag.HasValue && b.val.Flag.Value && b.val.XProperty.XName.XTerm.Value == name)
                            .Select(b => b.obj);
                    }
                }
            }
            // A term that Is reads as a long is taken as an object id, and this branch applies no
            // partition filter.
            if (f.SearchTerm.Is(0L))
            {
                var value = f.SearchTerm.To(0L);
                xobjs = xobjs.Where(x=>x.Id==value).Select(x=>x);
            }
            else if (f.SearchTerm != null && !string.IsNullOrEmpty(f.SearchTerm.Trim()))
            {
                List<string> searchFields = new List<string>();
                var hasSearchFields = false;

                // spf, when given, limits matching to values of the listed property names;
                // otherwise a value of any property can match.
                if (!string.IsNullOrEmpty(f.spf))
                {
                    searchFields = f.spf.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries).ToList();
                    hasSearchFields = true;
                }

                // Trimming first lets the star tests see the real first and last characters;
                // searchTerm then loses every star, wherever it sits.
                f.SearchTerm = f.SearchTerm.Trim();
                var searchTerm = f.SearchTerm.Replace("*", "");
                // The join gives one row per object and value pair. A pair matches if the value's
                // object id as text equals the term, or if a wildcard rule holds for its XString,
                // XWord or XText: "*lake*" means contains, "*lake" ends with and "lake*" starts
                // with "lake". It also matches if any of the three equals the starless term. So
                // "*" alone matches every non-null one of the three, and "a*b" becomes an exact
                // match on "ab".
                xobjs = xobjs.Join(
                        xoe.XValues.Include("XString")
                            .Include("XText")
                            .Include("XWord"),
                        obj => obj.Id,
                        x => x.Object,
                        (obj, x) => new {obj, x})
                    .Where(
                        b =>
                            b.x.Object.HasValue && (part.HasValue ? b.obj.Partition == part : true) && (
                                (!hasSearchFields || b.x.XProperty != null && searchFields.Contains(b.x.XProperty.XName.XTerm.Value)) &&
                                (
                                    b.x.Object.ToString() == f.SearchTerm
                                    ||
                                    (
                                        f.SearchTerm.StartsWith("*") && f.SearchTerm.EndsWith("*")
                                            ? b.x.XString != null && b.x.XString.Value.Contains(searchTerm)
                                            : (f.SearchTerm.StartsWith("*")
                                                ? b.x.XString != null && b.x.XString.Value.EndsWith(searchTerm)
                                                : (f.SearchTerm.EndsWith("*")
                                                    ? b.x.XString != null && b.x.XString.Value.StartsWith(searchTerm)
                                                    : false))
                                    )
                                    ||
                                    (
                                        f.SearchTerm.StartsWith("*") && f.SearchTerm.EndsWith("*")
                                            ? b.x.XWord != null && b.x.XWord.Value.Contains(searchTerm)
                                            : (f.SearchTerm.StartsWith("*")
                                                ? b.x.XWord != null && b.x.XWord.Value.EndsWith(searchTerm)
                                                : (f.SearchTerm.EndsWith("*")
                                                    ? b.x.XWord != null && b.x.XWord.Value.StartsWith(searchTerm)
                                                    : false))
                                    )
                                    ||
                                    (
                                        f.SearchTerm.StartsWith("*") && f.SearchTerm.EndsWith("*")
                                            ? b.x.XText != null && b.x.XText.Value.Contains(searchTerm)
                                            : (f.SearchTerm.StartsWith("*")
                                                ? b.x.XText != null && b.x.XText.Value.EndsWith(searchTerm)
                                                : (f.SearchTerm.EndsWith("*")
                                                    ? b.x.XText != null && b.x.XText.Value.StartsWith(searchTerm)
                                                    : false))
                                    )
                                    ||
                                    (
                                        (
                                            (b.x.XString != null && b.x.XString.Value == searchTerm)
                                            ||
                                            (b.x.XWord != null && b.x.XWord.Value == searchTerm)
                                            ||
                                            (b.x.XText != null && b.x.XText.Value == searchTerm)
                                        )
                                    )
                                    ))
                    ).Select(b => b.obj);
            }
            else
                xobjs = xobjs.Where(obj => obj.Id > 0 && (part.HasValue ? obj.Partition == part : true));


            // Each join yields one row per matching map or value, so an object with two matching
            // values appears twice until Distinct collapses it. Distinct must come before paging,
            // or duplicates would take page slots.
            xobjs = xobjs.Distinct();

            if (!string.IsNullOrEmpty(f.pr))
            {
                // Keys ignore case: p1 to p7 sort ascending and !p1 to !p7 descending. An object
                // without XPriority sorts as 0, and unknown keys are ignored. With "p2,!p1", P2
                // ascending is the main order and P1 descending breaks ties. Without pr no sort is
                // applied, and paging follows the source order.
                var priorities = f.pr.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
                // The keys are applied last to first: each OrderBy is stable, so the first key ends
                // up as the primary order and the later ones break its ties.
                for (int i = priorities.Length - 1; i >= 0; i--)
                {
                    if (priorities[i].ToLower() == "p1")
                        xobjs = xobjs.OrderBy(x => x.XPriority == null ? 0 : x.XPriority.P1);
                    if (priorities[i].ToLower() == "p2")
                        xobjs = xobjs.OrderBy(x => x.XPriority == null ? 0 : x.XPriority.P2);
                    if (priorities[i].ToLower() == "p3")
                        xobjs = xobjs.OrderBy(x => x.XPriority == null ? 0 : x.XPriority.P3);
                    if (priorities[i].ToLower() == "p4")
                        xobjs = xobjs.OrderBy(x => x.XPriority == null ? 0 : x.XPriority.P4);
                    if (priorities[i].ToLower() == "p5")
                        xobjs = xobjs.OrderBy(x => x.XPriority == null ? 0 : x.XPriority.P5);
                    if (priorities[i].ToLower() == "p6")
                        xobjs = xobjs.OrderBy(x => x.XPriority == null ? 0 : x.XPriority.P6);
                    if (priorities[i].ToLower() == "p7")
                        xobjs = xobjs.OrderBy(x => x.XPriority == null ? 0 : x.XPriority.P7);

                    if (priorities[i].ToLower() == "!p1")
                        xobjs = xobjs.OrderByDescending(x => x.XPriority == null ? 0 : x.XPriority.P1);
                    if (priorities[i].ToLower() == "!p2")
                        xobjs = xobjs.OrderByDescending(x => x.XPriority == null ? 0 : x.XPriority.P2);
                    if (priorities[i].ToLower() == "!p3")
                        xobjs = xobjs.OrderByDescending(x => x.XPriority == null ? 0 : x.XPriority.P3);
                    if (priorities[i].ToLower() == "!p4")
                        xobjs = xobjs.OrderByDescending(x => x.XPriority == null ? 0 : x.XPriority.P4);
                    if (priorities[i].ToLower() == "!p5")
                        xobjs = xobjs.OrderByDescending(x => x.XPriority == null ? 0 : x.XPriority.P5);
                    if (priorities[i].ToLower() == "!p6")
                        xobjs = xobjs.OrderByDescending(x => x.XPriority == null ? 0 : x.XPriority.P6);
                    if (priorities[i].ToLower() == "!p7")
                        xobjs = xobjs.OrderByDescending(x => x.XPriority == null ? 0 : x.XPriority.P7);
                }
            }

            // Reads the distinct XCategory.Name values from the maps included in the starting
            // query.
            Func<XObject, List<long>> GetCats = obj =>
                obj.XCategoryObjectMaps.Select(x => x.XCategory.Name).Distinct().ToList();

            // PageIndex is zero-based: index 2 with count 25 skips 50 objects and keeps the next
            // 25. Both values are read with .Value, which throws if either is still null after the
            // normalisation above.
            page = xobjs.Skip(f.PageIndex.Value * f.PageCount.Value).Take(f.PageCount.Value).Select(
                x => new XOBJModelHelper()
                {
                    o = x.Id,
                    c = GetCats(x)
                }).ToList();

            // Only the page's ids are used, so values are fetched for at most PageCount objects.
            // ToList loads them once, so GetValue can query them repeatedly in memory.
            IEnumerable<long> objids = page.Select(x => x.o);
            var values = xoe.EFRepository(xoe.XValues).Include("XDateTime", "XFloat", "XGuid", "XImage", "XLong", "XString", "XText",
                    "XWord")
                .Where(x => x.Object.HasValue && objids.Contains(x.Object.Value)).Select(x => x).ToList();
            // Unlike values, this list is not narrowed to the page: it holds every map with Object
            // above 0, and GetValue picks out one object's maps by id.
            var cats =
                xoe.EFRepository(xoe.XCategoryObjectMaps)
                    .Filter(x => x.Object > 0, "Error Exist(s)")
                    .Select(x => x).ToList();


            var result = new List<XOBJModel>();
            // Turns one output name into text for one object; all is true when the name carried a
            // "!". Search always passes an empty fallback and format, so an unresolved value comes
            // back as empty text and the long formatting branches are not reached from here.
            Func<long, string,string, string, bool, string> GetValue = (long objectId, string name, string fallback, string format, bool all) =>
            {
                // "cats" yields the object's first category id, or with all every id as "[3,7]".
                // An object without maps gives the fallback, or "[]" when all is set.
                if (name == "cats")
                {
                    var objectCats = cats.Where(x => x.Object == objectId).Distinct();
                    var firstCat = objectCats.FirstOrDefault();

                    dynamic cat = firstCat;

                    if (cat != null)
                    {
                        cat = cat.Category;
                    }

                    if (all)
                    {
                        cat = "[" + string.Join(",", objectCats.Select(x => x.Category)) + "]";
                    }


                    if (cat == null)
                    {
                        return fallback;
                    }

                    if (!string.IsNullOrEmpty(format))
                        return ((long)cat).ToString(format);
                    return cat.ToString();
                }

                // Any exception here returns the fallback, so one bad value blanks one output
                // instead of failing the whole search.
                try
                {
                    var objectValues = values.Where(x => x.Object == objectId && x.XProperty != null && x.XProperty.XName.XTerm.Value == name);
                    if (objectValues == null)
                    {
                        return fallback;
                    }

                    // The last matching value in loaded order wins: values red then blue give
                    // "blue", or "[red,blue]" with all.
                    var val = objectValues.LastOrDefault();
                    dynamic v = val.Face<ValueFace, XValue>().Value;
                    if (all)
                    {
                        v = "[" + string.Join(",", objectValues.Select(x=>x.Face<ValueFace, XValue>().Value.ToString())) + "]";
                    }

                    if (v == null)
                    {
                        return fallback;
                    }

                    if (string.IsNullOrEmpty(format))
                        return v.ToString();
                    return ((long)v).ToString(format);
                }
                catch
                {
                    return fallback;
                }
            };
            foreach (var row in page)
            {
                bool isComplete = true;
                var model = new XOBJModel()
                {
                    o = row.o,
                    c = row.c,
                };

                // Without Output every row is marked incomplete, so the result is empty.
                if (!string.IsNullOrWhiteSpace(f.Output))
                {
                    
                    model.p = new List<string>();

                    var outputs = f.Output.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var output in outputs)
                    {
                        // The name is stripped of ? and !; a ! anywhere asks for all values, and a
                        // trailing ? marks the output optional. With Output "Name,Phone?,!Tag", a
                        // blank Name drops the row, a blank Phone does not, and Tag comes back as
                        // a bracketed list.
                        var v = GetValue(row.o, output.Replace("?", "").Replace("!", ""), "", "", output.IndexOf('!') == -1 ? false : true);
                        if (output[output.Length - 1] != '?' && string.IsNullOrWhiteSpace(v))
                        {
                            isComplete = false;
                        }
                        model.p.Add(v);
                    } 
                }
                else
                {
                    isComplete = false;
                }

                // Rows are dropped after paging, so the list can be shorter than PageCount even
                // when more matches exist.
                if (isComplete)
                    result.Add(model);
            }


            return result;
        }
    }
}
