// Stand-in for Unity's rendering components (Renderer, SpriteRenderer, MeshRenderer, LineRenderer, TextMesh,
// Canvas, CanvasGroup, ParticleSystem) and the layer and sorting layer tables. Nothing is drawn or emitted: each
// component keeps the state the code sets and reads. The project's layer and sorting layer settings are not part of
// the code, so a name the code asks for gets the next free slot (layers from 8, after Unity's built-in ones).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, WorldSpace }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear }

    public struct LayerMask
    {
        static readonly List<string> layers = new List<string>
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null
        };

        public static int NameToLayer(string layerName)
        {
            lock (layers)
            {
                int layer = layers.IndexOf(layerName);
                if (layer >= 0 || string.IsNullOrEmpty(layerName) || layers.Count == 32) return layer;
                layers.Add(layerName);
                return layers.Count - 1;
            }
        }
    }

    public struct SortingLayer
    {
        static readonly List<string> names = new List<string> { "Default" };

        /// <summary>The layer's id (0 for "Default"); ids follow the order in which names are first asked for.</summary>
        public static int NameToID(string name)
        {
            if (string.IsNullOrEmpty(name)) return 0;
            lock (names)
            {
                if (!names.Contains(name)) names.Add(name);
                return names.IndexOf(name);
            }
        }

        internal static string IDToName(int id)
        {
            lock (names) return id >= 0 && id < names.Count ? names[id] : "";
        }
    }

    public class Renderer : Component
    {
        Material shared;
        bool instanced;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName
        {
            get { return SortingLayer.IDToName(sortingLayerID); }
            set { sortingLayerID = SortingLayer.NameToID(value); }
        }

        /// <summary>The material shared with other renderers; a blank one until the code sets another.</summary>
        public Material sharedMaterial
        {
            get { return shared ?? (shared = new Material { name = "Default-Material" }); }
            set { shared = value; instanced = false; }
        }

        /// <summary>This renderer's own copy of its material, made on first use, as Unity does.</summary>
        public Material material
        {
            get
            {
                if (!instanced) { shared = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" }; instanced = true; }
                return shared;
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials => new[] { material };

        /// <summary>Refreshes global illumination from the material; nothing is lit here.</summary>
        public void UpdateGIMaterials() { }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];

        public float startWidth { get; set; } = 1;
        public float endWidth { get; set; } = 1;

        public int positionCount
        {
            get { return points.Length; }
            set { System.Array.Resize(ref points, System.Math.Max(0, value)); }
        }

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < points.Length; i++) points[i] = positions[i];
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public bool overrideSorting { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName
        {
            get { return SortingLayer.IDToName(sortingLayerID); }
            set { sortingLayerID = SortingLayer.NameToID(value); }
        }
        public int sortingOrder { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    /// <summary>A particle system: it keeps the settings the code sets; nothing is emitted.</summary>
    public sealed class ParticleSystem : Component
    {
        bool unscaledTime;
        float simulationSpeed = 1;

        public bool useAutoRandomSeed { get; set; } = true;
        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public bool useUnscaledTime { get { return system.unscaledTime; } set { system.unscaledTime = value; } }
            public float simulationSpeed { get { return system.simulationSpeed; } set { system.simulationSpeed = value; } }
        }

        public void Play() { }
        public void Play(bool withChildren) { }
        public void Stop() { }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { }
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep) { }
    }
}
