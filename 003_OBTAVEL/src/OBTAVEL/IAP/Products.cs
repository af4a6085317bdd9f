/*
 * Store products; Empty is the zero default and SKU_ADMOB the only other member.
 */
namespace OBTAVEL.IAP
{
    public enum Products
    {
        Empty,
        SKU_ADMOB,
    }
}
