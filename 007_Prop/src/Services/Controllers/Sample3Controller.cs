using Models.Fetchers;
using Lorvebex.Resources;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Http;

namespace Services.Controllers
{
    public class Sample3Controller : ApiBaseController<S1, F1, sHelpers, Sactions, int>
    {
        protected override IEnumerable<S1> Search(F1 f)
        {
            using (var ctx = new ProductsEntities())
            {
                var r = ctx.Groups.EFRepository();
                var entityList = r.Fetch<GroupFetcher>().GetAll(f);
                var result = new List<S1>();
                foreach (var entity in entityList)
                {
                    result.Add(entity.To(new S1(), new { Id = "Name", Name = "Id" }));
                }
                return result;
            }
        }
        protected override S1 Detail(int Id)
        {
            return new S1() { Id = 1, Name = "11" };
        }
        protected override object Insert(S1 model)
        {
            return 1;
        }
        protected override object Update(int id, S1 model)
        {
            return 3;
        }
        protected override object Action(Sactions action, sHelpers helper)
        {
            switch (action)
            {
                case Sactions.Approved:
                    break;
                case Sactions.Special:
                    break;
            }
            return 1;
        }
    }
    public class S1
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
    public class sHelpers
    {
        public List<int> Approved { get; set; }
        public SpecialStruct Special { get; set; }
    }
    public class SpecialStruct
    {
        public string xyz { get; set; }
    }

}
