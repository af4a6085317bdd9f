/*
 * Marks a string field so an editor property drawer can offer a product Id; it carries no data,
 * applies once per field and is not inherited.
 */
using UnityEngine;

namespace OBTAVEL
{
    /// <summary>
    /// Выбор Id Product из продуктов, находящихся в PurchasingData (or other overriding GeneratedDataScrObj).
    /// Возможно только для string.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class PurchaseProductAttribute : PropertyAttribute
    {
        public PurchaseProductAttribute()
        {}
    }
}
