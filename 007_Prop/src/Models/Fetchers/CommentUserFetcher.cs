/*
 * Looks up the CommentUser rows tied to a comment. It returns either all of them or the single row
 * for one comment and user pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorvebex.Resources;

namespace Models.Fetchers
{
    public class CommentUserFetcher : FetchersBase<CommentUser>
    {
        public List<CommentUser> GetAllCommentUser(long CommentID)
        {
            // Returns null instead of an empty list when the comment has no rows.
            List<CommentUser> lstComment = this.Set.Where(x => x.CommentUser_Comment_Ref == CommentID).ToList();
            if (lstComment.Any())
            {
                return lstComment;
            }
            return null;
        }
        public CommentUser GetCommentUser(long CommentID,long UserID)
        {
            // SingleOrDefault throws if the pair occurs more than once, so at most one row per
            // comment and user is expected.
            CommentUser c = Set.Where(x => x.CommentUser_Comment_Ref == CommentID && x.CommentUser_User_Ref==UserID).SingleOrDefault();
            if (c != null)
            {
                return c;
            }
            return null;
        }
    }
}
