/*
 * Category entity with a nullable Parent id; XCategory1 and XCategories1 are the single and many
 * sides of a category-to-category link, and XCategoryObjectMaps ties categories to objects.
 */
using System;
using System.Collections.Generic;

namespace Prop.Models.XObject
{
    public partial class XCategory
    {
        /// <summary>
        /// Both collections start empty, so a new category can take members before saving.
        /// </summary>
        public XCategory()
        {
            this.XCategories1 = new HashSet<XCategory>();
            this.XCategoryObjectMaps = new HashSet<XCategoryObjectMap>();
        }

        public long Name { get; set; }
        public Nullable<long> Parent { get; set; }
        /// <summary>
        /// Priority, Visible and Reference are nullable, so readers must handle a missing value as
        /// well as zero or false.
        /// </summary>
        public Nullable<double> Priority { get; set; }
        public string Shape { get; set; }
        public Nullable<bool> Visible { get; set; }
        public string SecLangName { get; set; }
        public Nullable<long> Reference { get; set; }

        public virtual ICollection<XCategory> XCategories1 { get; set; }
        public virtual XCategory XCategory1 { get; set; }
        public virtual XName XName { get; set; }
        public virtual ICollection<XCategoryObjectMap> XCategoryObjectMaps { get; set; }
    }
}
