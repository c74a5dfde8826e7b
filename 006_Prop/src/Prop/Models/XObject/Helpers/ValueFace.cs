/*
 * Wraps one XValue row (Model) and reads its single typed value by checking its typed children in
 * a fixed order: XDateTime, XFloat, XGuid, XImage, XLong, XString, XText, XWord, XTemp, then the
 * Flag column. Value, ValueModel and ValueType share that order, so for any row the three agree on
 * which child wins, and a set child hides every later one. Extensions.Value reads Value through
 * Face<ValueFace, XValue>, and Extensions.Values includes every typed child so these checks see
 * them loaded. GetValue<T> picks the child by the requested type instead.
 */
using System;

namespace Prop.Models.XObject.Helpers
{
    public class ValueFace : Face<XValue>
    {
        /// <summary>
        /// Follows XProperty, XName and XTerm with no null checks, unlike the other members, so a
        /// null Model or a null link along that chain throws.
        /// </summary>
        public string Name
        {
            get { return Model.XProperty.XName.XTerm.Value; }
        }

        /// <summary>
        /// Returns the inner Value of the first set child, so a child whose own Value is null gives
        /// null even when a later child holds data; e.g. an XLong child with Value 5 gives a boxed
        /// long 5, and a row with only Flag false gives a boxed false.
        /// </summary>
        public object Value
        {
            get
            {
                if (Model == null) return null;
                else if (Model.XDateTime != null) { return Model.XDateTime.Value; }
                else if (Model.XFloat != null) { return Model.XFloat.Value; }
                else if (Model.XGuid != null) { return Model.XGuid.Value; }
                else if (Model.XImage != null) { return Model.XImage.Value; }
                else if (Model.XLong != null) { return Model.XLong.Value; }
                else if (Model.XString != null) { return Model.XString.Value; }
                else if (Model.XText != null) { return Model.XText.Value; }
                else if (Model.XWord != null) { return Model.XWord.Value; }
                else if (Model.XTemp != null) { return Model.XTemp.Value; }
                else if (Model.Flag.HasValue) { return Model.Flag.Value; }
                else return null;
            }
        }

        /// <summary>
        /// Same order as Value, but returns the child entity itself; for a Flag-only row it returns
        /// the boxed bool, since the flag has no child row.
        /// </summary>
        public Object ValueModel
        {
            get
            {
                if (Model == null) return null;
                else if (Model.XDateTime != null) { return Model.XDateTime; }
                else if (Model.XFloat != null) { return Model.XFloat; }
                else if (Model.XGuid != null) { return Model.XGuid; }
                else if (Model.XImage != null) { return Model.XImage; }
                else if (Model.XLong != null) { return Model.XLong; }
                else if (Model.XString != null) { return Model.XString; }
                else if (Model.XText != null) { return Model.XText; }
                else if (Model.XWord != null) { return Model.XWord; }
                else if (Model.XTemp != null) { return Model.XTemp; }
                else if (Model.Flag.HasValue) { return Model.Flag; }
                else return null;
            }
        }

        /// <summary>
        /// Returns a Type typed as object; a Flag-only row reports typeof(bool), matching what
        /// Value returns.
        /// </summary>
        public object ValueType
        {
            get
            {
                if (Model == null) return null;
                else if (Model.XDateTime != null) { return typeof(XDateTime); }
                else if (Model.XFloat != null) { return typeof(XFloat); }
                else if (Model.XGuid != null) { return typeof(XGuid); }
                else if (Model.XImage != null) { return typeof(XImage); }
                else if (Model.XLong != null) { return typeof(XLong); }
                else if (Model.XString != null) { return typeof(XString); }
                else if (Model.XText != null) { return typeof(XText); }
                else if (Model.XWord != null) { return typeof(XWord); }
                else if (Model.XTemp != null) { return typeof(XTemp); }
                else if (Model.Flag.HasValue) { return typeof(bool); }
                else return null;
            }
        }

        /// <summary>
        /// Chooses the child from T, not from the fixed order, and returns def when that child is
        /// null or T is none of the listed types; e.g. GetValue&lt;long&gt;(0) on a row holding
        /// only an XString gives 0. The conversion itself is left to To&lt;T&gt;, which also
        /// receives def.
        /// </summary>
        public T GetValue<T>(T def)
        {
            if (Model == null) return def;
            else if (typeof(T) == typeof(DateTime))
            {
                return Model.XDateTime == null ? def : Model.XDateTime.Value.To<T>(def);
            }
            else if (typeof(T) == typeof(double))
            {
                return Model.XFloat == null ? def : Model.XFloat.Value.To<T>(def);
            }
            else if (typeof(T) == typeof(Guid))
            {
                return Model.XGuid == null ? def : Model.XGuid.Value.To<T>(def);
            }
            else if (typeof(T) == typeof(XImage))
            {
                return Model.XImage == null ? def : Model.XImage.To<T>(def);
            }
            else if (typeof(T) == typeof(long))
            {
                return Model.XLong == null ? def : Model.XLong.Value.To<T>(def);
            }
            else if (typeof(T) == typeof(string))
            {
                return Model.XString == null ? def : Model.XString.Value.To<T>(def);
            }
            else if (typeof(T) == typeof(XString))
            {
                // For the wrapper types the row itself is passed, as for XImage.
                return Model.XString == null ? def : Model.XString.To<T>(def);
            }
            else if (typeof(T) == typeof(XText))
            {
                return Model.XText == null ? def : Model.XText.To<T>(def);
            }
            else if (typeof(T) == typeof(XWord))
            {
                return Model.XWord == null ? def : Model.XWord.To<T>(def);
            }
            else if (typeof(T) == typeof(XTemp))
            {
                return Model.XTemp == null ? def : Model.XTemp.To<T>(def);
            }
            else if (typeof(T) == typeof(bool))
            {
                return !Model.Flag.HasValue ? def : Model.Flag.Value.To<T>(def);
            }
            else return def;
        }
    }
}
