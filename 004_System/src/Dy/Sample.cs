/*
 * Declares an enumeration in the Dy namespace with one member.
 */
namespace Dy
{
  public enum Sample
  {
    Lorvebex
  }
}
