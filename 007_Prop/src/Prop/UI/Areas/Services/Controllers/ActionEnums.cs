/*
 * Enums that name the actions of the Services area controllers. Each member's number is its
 * position from 0, which fixes what callers send.
 */
namespace Prop.UI.Areas.Services.Controllers
{
    public enum GeoActions
    {
        InsertList, CreateMaterialMap, ReplaceMaterialMap, InsertGeoWithMaterial
    }

    public enum PubActions
    {
        InsertList, PubObjectTypes, ImportCarrier, GetGeoMatsFromPubList, GetGeosOrMatsData, Copy, ImportPoses, ImportHolders, Holders, LoadHolder
    }

    public enum SendActions
    {
        Default
    }

    /// <summary>
    /// Save is 1: callers send the number (api/SubmitAd/1, XObjsSetCaller().Action).
    /// </summary>
    public enum SubmitAdActions
    {
        /// <summary>
        /// Clear is 2, Delete 3, HideAll 4 and CatEdit 5, following Save.
        /// </summary>
        Check, Save = 1, Clear, Delete, HideAll, CatEdit
    }
}
