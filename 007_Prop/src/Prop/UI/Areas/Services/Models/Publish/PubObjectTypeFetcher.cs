/*
 * Fetcher for PubObjectType that adds nothing beyond FetchersBase.
 */
using System;

namespace Prop.UI.Areas.Services.Models.Publish
{
    public class PubObjectTypeFetcher : FetchersBase<PubObjectType>
    {

    }
}
