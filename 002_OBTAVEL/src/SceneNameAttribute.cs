using UnityEngine;
namespace OBTAVEL
{
    /// <summary>
    /// Выбор сцены из существующих вместо ввода строкового пути.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SceneNameAttribute : PropertyAttribute
    {
        public SceneNameAttribute()
        {}
    }
}
