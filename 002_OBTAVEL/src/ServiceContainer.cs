/*
 * Lazily builds one persistent GameObject that survives scene loads and hands it out for
 * components and instantiated prefabs. The object holds its own EventSystem and, on demand, an
 * overlay canvas sorted on top. Every accessor calls CheckContainer or CheckCanvas first, so
 * callers need no setup order. If Unity destroys either object, the next access rebuilds it,
 * because the checks use Unity's null test.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace OBTAVEL
{
    /// <summary>
    /// Класс и хранитель и производитель различных Unity services, не привязанных к определённой сцене.
    /// </summary>
    public static class ServiceContainer
    {
        static GameObject container;
        static RectTransform canvas_container;
        public static GameObject gameObject
        {
            get
            {
                CheckContainer();
                return container;
            }
        }
        public static RectTransform canvas
        {
            get
            {
                CheckCanvas();
                return canvas_container;
            }
        }

        /// <summary>
        /// Присоединяет компонент. Сначала создаёт себя в качестве GameObject.
        /// </summary>
        public static T AddComponent<T>() where T : MonoBehaviour
        {
            CheckContainer();
            return container.AddComponent<T>();
        }
        /// <summary>
        /// Присоединяет компонент к дочернему объекту Canvas. Сначала создаёт себя в качестве GameObject и родительский канвас. 
        /// </summary>
        public static T AddComponentUI<T>() where T : MonoBehaviour
        {
            CheckCanvas();
            // The component goes onto the ServiceCanvas object itself.
            return canvas_container.gameObject.AddComponent<T>();
        }
        /// <summary>
        /// Instantiates prefab as child container. Sorting is not provided.
        /// </summary>
        public static GameObject Instantiate(GameObject prefab)
        {
            CheckContainer(); 
            return GameObject.Instantiate(prefab, container.transform, false);
        }
        /// <summary>
        /// Instantiates prefab as child container canvas. Sorting is not provided.
        /// </summary>
        public static GameObject InstantiateUI(GameObject prefab, bool add_beginning = false)
        {
            CheckCanvas();
            // The prefab must have a RectTransform, and its anchoredPosition is copied onto the
            // instance. add_beginning makes it the first sibling, so it draws beneath the other
            // children of this canvas.
            GameObject go = GameObject.Instantiate(prefab, canvas_container, false);
            var rt = go.GetComponent<RectTransform>();
            rt.anchoredPosition = prefab.GetComponent<RectTransform>().anchoredPosition;
            if (add_beginning)
                rt.SetAsFirstSibling();
            return go;
        }

        static void CheckContainer()
        {
            if(!container)
            {
                container = new GameObject("ServiceContainer");
                GameObject event_system = new GameObject("EventSystem", typeof(EventSystem));
                event_system.GetComponent<Transform>().SetParent(container.transform, false);
                // forceModuleActive makes this input module always active.
                event_system.AddComponent<StandaloneInputModule>().forceModuleActive = true;
                // DontDestroyOnLoad on the root keeps the container, its EventSystem and the
                // canvas across scene changes.
                GameObject.DontDestroyOnLoad(container); 
            }
        }
        static void CheckCanvas()
        {
            CheckContainer(); 
            if(!canvas_container)
            {
                GameObject go = new GameObject("ServiceCanvas");
                canvas_container = go.AddComponent<RectTransform>();
                canvas_container.SetParent(container.transform, false);
                Canvas c = go.AddComponent<Canvas>();
                c.renderMode = RenderMode.ScreenSpaceOverlay;
                // The high sorting order from Utils draws this canvas above canvases with lower
                // orders. Expand scaling keeps the canvas area no smaller than its reference
                // resolution at any aspect ratio.
                c.sortingOrder = Utils.int16_max_value;
                CanvasScaler cs = go.AddComponent<CanvasScaler>();
                cs.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
                cs.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
                go.AddComponent<GraphicRaycaster>();
            }
        }
    }
}
