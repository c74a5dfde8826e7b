/*
 * Loads groups together with their GroupDtls, choosing them by title through the two criteria in
 * GroupFilter.
 */
using System.Collections.Generic;
using System.Linq;
using Lorvebex.Resources;
using System;


namespace Models.Fetchers
{
    public class GroupFetcher : FetchersBase<Group>
    {

        public List<Group> GetAll(GroupFilter filter)
        {
            // && binds tighter than ||, so a group matches when Name is non-empty and equal to its
            // title, or when its title contains ContainsName.
            return Set.Include("GroupDtls").Where(x => !string.IsNullOrEmpty(filter.Name) && x.Group_Title == filter.Name ||
            x.Group_Title.Contains(filter.ContainsName)).ToList();
        }

    }
    public class GroupFilter
    {
        public string Name { get; set; }
        public string ContainsName { get; set; }
    }
}
