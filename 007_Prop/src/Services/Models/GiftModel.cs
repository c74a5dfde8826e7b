/*
 * Model classes that add nothing to the inherited GiftProduct and GiftType.
 */
using Lorvebex.Resources;

namespace Services.Models
{
    public class GiftProductModel : GiftProduct
    {
    }

    public class GiftTypeModel : GiftType
    {
    }
}
