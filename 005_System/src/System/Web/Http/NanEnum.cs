/*
 * Declares a one-member enum, Default, in the System.Web.Http namespace.
 */
namespace System.Web.Http
{
    public enum NanEnum
    {
        Default
    }
}
