/*
 * Empty XValue fetcher; all of its behaviour comes from FetchersBase<XValue>.
 */
using System;

namespace Prop.Models.XObject.Helpers
{
    public class ValueFatcher : FetchersBase<XValue>
    {

    }
}
