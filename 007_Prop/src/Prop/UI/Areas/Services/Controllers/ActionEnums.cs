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
    /// Save is 1: XObjsSetCaller().Action(1, ...) in SignUp asks for it.
    /// </summary>
    public enum SubmitAdActions
    {
        Check, Save = 1, Clear, Delete, HideAll, CatEdit
    }
}
