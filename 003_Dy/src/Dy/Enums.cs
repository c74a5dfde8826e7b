/*
 * Enums, delegates and an interface shared by the Dy controls. They set button display, HTTP
 * method, form script section, checkbox filtering and autocomplete storage, plus handlers that
 * bind children and render partial views.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using Prop.Common;

namespace Dy
{
    #region Enums

    public enum ButtonMode
    {
        Icon,
        Text,
        Both
    }

    public enum MethodTypes
    {
        Get,
        Post,
        Put,
        Delete,
        Patch
    }

    public enum FormScriptParts
    {
        Main,
        Error,
        Success,
        Begin,
        End
    }

    public enum CheckBoxMode
    {
        ShowOnlyTrue,
        ShowOnlyFalse,
        ShowAll
    }

    public enum AutoCompleteModes
    {
        Default,
        LocalStorage
    }

    #endregion

    #region Delegates

    public delegate List<T> BindChildrenHandler<T>(object helper);

    /// <summary>
    /// Matches the signature of Controller.PartialView(string, object), so that method can be
    /// assigned to it directly.
    /// </summary>
    public delegate PartialViewResult PartialViewRenderHandler(string viewName, object model);

    #endregion

    #region Interfaces

    public interface IScriptBase<PartsEnum>
    {
        string MainContent { get; set; }
    }

    #endregion
}
