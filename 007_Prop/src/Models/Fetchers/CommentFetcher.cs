/*
 * Reads comments from the inherited Set. It can return a product's approved comments newest first,
 * one comment by its ID, or every comment of a product whether approved or not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorvebex.Resources;

namespace Models.Fetchers
{
    public class CommentFetcher : FetchersBase<Comment>
    {
        /// <summary>
        /// Returns null, not an empty list, when the product has no approved comments, so callers
        /// must check for null.
        /// </summary>
        public List<Comment> GetAllComment(long ProductID)
        {
            List<Comment> lstComment = this.Set.Where(x => x.Comment_Products_Ref == ProductID && x.Commnet_IsOK == true).OrderByDescending(x => x.Comment_RegDate).ToList();
            if (lstComment.Any())
            {
                return lstComment;
            }
            return null;
        }
        public Comment GetComment(long CommentID)
        {
            // SingleOrDefault throws if more than one row has this ID.
            Comment c = Set.Where(x => x.Comment_ID == CommentID).SingleOrDefault();
            if (c != null)
            {
                return c;
            }
            return null;
        }
        public List<Comment> GetCommentByProductID(long ProductID)
        {
            // Unlike GetAllComment, this yields an empty list rather than null when nothing
            // matches.
            List<Comment> c = Set.Where(x => x.Comment_Products_Ref == ProductID).ToList();
            if (c != null)
            {
                return c;
            }
            return null;
        }
    }
}
