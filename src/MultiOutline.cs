/*
 * Switches groups of renderers between a default look and an outline look. Each ComboOutliner
 * makes sure every renderer has an OutlineTransparent, adding one if missing and coloring it red.
 * It then toggles that component together with swapping the renderer's material. MultiOutline
 * forwards Init, Activate and Deactivate to every group, and XRayObject drives it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MultiOutline : MonoBehaviour
{
    public List<ComboOutliner> ComboOutliners;

    void Awake()
    {
        foreach (var comboOutliner in ComboOutliners)
        {
            comboOutliner.Init();
        }
    }

    public void Activate()
    {
        foreach (var comboOutliner in ComboOutliners)
        {
            comboOutliner.Activate();
        }
    }

    public void Deactivate()
    {
        foreach (var comboOutliner in ComboOutliners)
        {
            comboOutliner.Deactivate();
        }
    }

    [Serializable]
    public struct ComboOutliner
    {
        public List<Renderer> Renderers;

        private List<OutlineTransparent> outlineTransparents;

        public Material OutlineMaterial;

        public Material DefaultMaterial;

        bool inited;

        public void Init()
        {
            if (!inited)
            {
                // inited keeps the component setup from running twice on the same value.
                inited = true;
                outlineTransparents = new List<OutlineTransparent>();
                foreach (var renderer in Renderers)
                {
                    var outlineTransparent = renderer.GetComponent<OutlineTransparent>();
                    if (outlineTransparent == null)
                    {
                        outlineTransparent = renderer.gameObject.AddComponent<OutlineTransparent>();
                    }
                    outlineTransparent.m_OutlineColor = Color.red;
                    outlineTransparents.Add(outlineTransparent);
                }
                // Groups start in the default state, with the outline off and DefaultMaterial
                // applied.
                Deactivate();
            }
        }

        public void Activate()
        {
            if (!inited)
            {
                Init();
            }
            // Renderers and outlineTransparents are matched by index, so Renderers must keep the
            // same order and count after Init.
            for (int i = 0; i < Renderers.Count; i++)
            {
                // Assigning Renderer.material gives each renderer its own instance of
                // OutlineMaterial.
                Renderers[i].material = OutlineMaterial;
                outlineTransparents[i].enabled = true;
            }
        }

        public void Deactivate()
        {
            if (!inited)
            {
                Init();
            }
            for (int i = 0; i < Renderers.Count; i++)
            {
                outlineTransparents[i].enabled = false;
                Renderers[i].material = DefaultMaterial;
            }
        }
    }
}
