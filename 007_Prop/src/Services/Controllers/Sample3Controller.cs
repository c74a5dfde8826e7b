/*
 * Web API controller over the Groups set. Only Search reads storage: GroupFetcher.GetAll applies
 * the filter, and each group it returns is mapped into a Sample3Model. Detail, Insert, Update and
 * Action return fixed values without touching storage. Sample3Helper and SpecialStruct are the
 * payload shapes for Action.
 */
using Models.Fetchers;
using Lorvebex.Resources;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Http;

namespace Services.Controllers
{
    public class Sample3Controller : ApiBaseController<Sample3Model, GroupFilter, Sample3Helper, Sample3Actions, int>
    {
        protected override IEnumerable<Sample3Model> Search(GroupFilter f)
        {
            // The using block disposes the context on return, so the results are copied into a
            // List first instead of being handed back lazily.
            using (var ctx = new ProductsEntities())
            {
                var r = ctx.Groups.EFRepository();
                var entityList = r.Fetch<GroupFetcher>().GetAll(f);
                var result = new List<Sample3Model>();
                foreach (var entity in entityList)
                {
                    // The extra anonymous argument to To pairs the property Id with "Name" and
                    // Name with "Id".
                    result.Add(entity.To(new Sample3Model(), new { Id = "Name", Name = "Id" }));
                }
                return result;
            }
        }
        protected override Sample3Model Detail(int Id)
        {
            // Returns the same model (Id 1, Name "11") for any Id.
            return new Sample3Model() { Id = 1, Name = "11" };
        }
        protected override object Insert(Sample3Model model)
        {
            // Returns 1 without reading the model.
            return 1;
        }
        protected override object Update(int id, Sample3Model model)
        {
            // Returns 3 without reading id or model.
            return 3;
        }
        protected override object Action(Sample3Actions action, Sample3Helper helper)
        {
            // Neither case does any work, so Approved, Special and any other value all end up
            // returning 1.
            switch (action)
            {
                case Sample3Actions.Approved:
                    break;
                case Sample3Actions.Special:
                    break;
            }
            return 1;
        }
    }
    public class Sample3Model
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
    public class Sample3Helper
    {
        public List<int> Approved { get; set; }
        public SpecialStruct Special { get; set; }
    }
    public class SpecialStruct
    {
        public string xyz { get; set; }
    }

}
