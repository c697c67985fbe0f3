// Stand-in for Unity's UI (UnityEngine.UI) and the stencil enums (UnityEngine.Rendering): plain
// holders, Toggle events, Mask raycast filtering and stencil materials. Not Unity's code.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum StencilOp { Keep, Zero, Replace, IncrementSaturate, DecrementSaturate, Invert, IncrementWrap, DecrementWrap }
    public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
    public enum ColorWriteMask { Alpha = 1, Blue = 2, Green = 4, Red = 8, All = 15 }
}

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public Material material;
        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>The material that drawing uses, after any stencil changes.</summary>
        public Material materialForRendering => GetModifiedMaterial(material);

        /// <summary>
        /// The material used for drawing comes only from this override, and MaskableGraphic does
        /// not override it, so a graphic under an active Mask draws with its plain material here;
        /// Unity's MaskableGraphic swaps in a stencil material there.
        /// </summary>
        public virtual Material GetModifiedMaterial(Material baseMaterial) => baseMaterial;
    }

    public class MaskableGraphic : Graphic
    {
        public bool maskable = true;
        protected bool m_ShouldRecalculateStencil = true;
        protected int m_StencilValue;
        protected Material m_MaskMaterial;

        void OnEnable() => m_ShouldRecalculateStencil = true;
    }

    public class Image : MaskableGraphic
    {
        public float fillAmount = 1f;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Mask : Behaviour
    {
        public RectTransform rectTransform => transform as RectTransform;
        public bool IsActive() => isActiveAndEnabled;

        /// <summary>Whether a click at sp may hit the graphics under this mask.</summary>
        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) =>
            !isActiveAndEnabled || RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
    }

    public class Toggle : Behaviour
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool value;

        /// <summary>Raises onValueChanged only when the value changes.</summary>
        public bool isOn
        {
            get => value;
            set
            {
                if (this.value == value) return;
                this.value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public static class MaskUtilities
    {
        /// <summary>The outermost Canvas above (or on) t.</summary>
        public static Transform FindRootSortOverrideCanvas(Transform t)
        {
            Transform root = null;
            for (; t != null; t = t.parent)
            {
                if (t.GetComponent<Canvas>() != null) root = t;
            }
            return root;
        }

        /// <summary>Counts the active Masks on t's ancestors, up to and including stopAfter.</summary>
        public static int GetStencilDepth(Transform t, Transform stopAfter)
        {
            var depth = 0;
            for (var p = t.parent; p != null; p = p.parent)
            {
                var mask = p.GetComponent<Mask>();
                if (mask != null && mask.IsActive()) depth++;
                if (p == stopAfter) break;
            }
            return depth;
        }
    }

    /// <summary>Hands out one shared material per stencil setting and counts who holds it.</summary>
    public static class StencilMaterial
    {
        static readonly Dictionary<string, (Material mat, int count)> materials = new Dictionary<string, (Material, int)>();

        /// <summary>
        /// This stub always hands out a shared stencil material, while Unity gives back baseMat
        /// unchanged when baseMat is null, or when stencilID is 0 or less and all colours are
        /// written.
        /// </summary>
        public static Material Add(Material baseMat, int stencilID, StencilOp operation, CompareFunction compareFunction, ColorWriteMask colorWriteMask, int readMask, int writeMask)
        {
            var key = $"Stencil Id:{stencilID} Op:{operation} Comp:{compareFunction} ReadMask:{readMask} WriteMask:{writeMask} ColorMask:{colorWriteMask} ({baseMat?.name})";
            var entry = materials.TryGetValue(key, out var e) ? (e.mat, e.count + 1) : (new Material(key), 1);
            materials[key] = entry;
            return entry.Item1;
        }

        public static void Remove(Material customMat)
        {
            if (customMat == null || !materials.TryGetValue(customMat.name, out var e)) return;
            if (e.count <= 1) materials.Remove(customMat.name);
            else materials[customMat.name] = (e.mat, e.count - 1);
        }
    }
}
