/*
 * Holds the settings for a list request: a title, a Part number, an optional Parent, Top and Start
 * integers, and Columns and Cats strings.
 */
using System;

namespace Submit
{
    public class ListModel
    {
        public string        Titel  { set; get; }
        public long          Part   { set; get; }
        /// <summary>
        /// Nullable, unlike Part, so a missing parent can be told apart from zero.
        /// </summary>
        public Nullable<long> Parent { set; get; }
        public int           Top    { set; get; }
        public int           Start  { set; get; }
        public string        Columns{ set; get; }
        public string        Cats   { set; get; }
    }
}
