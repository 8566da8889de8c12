/*
 * Marks an object to be seen through walls. Activate moves every outlined renderer onto the layer
 * from Layer, enables the x-ray camera and switches MultiOutline to its outline materials.
 * Deactivate restores the saved layer and undoes both (the camera stays on while another object is
 * activated). A static list of enabled objects gives the combined mask AllLayer, which is
 * broadcast through OnUpdateAllLayer. With autoActivate set, enabling and disabling the component
 * turn the effect on and off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(MultiOutline))]
public class XRayObject : MonoBehaviour {

    MultiOutline multiOutline;

    [SerializeField]
    LayerMask layer;

    [SerializeField]
    bool autoActivate = false;

    public LayerMask Layer
    {
        get { return layer; }
        set 
        { 
            layer = value;
            UpdateAllLayer();
        }
    }

    public bool AutoActivate
    {
        get { return autoActivate; }
        set
        {
            autoActivate = value;
            // Turning auto-activation on applies the current enabled state at once; turning it off
            // leaves the effect as it is.
            if (autoActivate)
            {
                if (enabled)
                    Activate();
                else
                    Deactivate();
            }
        }
    }

    public static event Action<LayerMask> OnUpdateAllLayer;

    static void UpdateAllLayer()
    {
        AllLayer = 0;
        // Each enabled object's mask is ORed in, then listeners such as XRayCamera receive the
        // result.
        foreach (var xRayObject in list)
        {
            AllLayer |= xRayObject.Layer;
        }
        if (OnUpdateAllLayer != null)
            OnUpdateAllLayer(AllLayer);
    }

    static List<XRayObject> list = new List<XRayObject>();
    public static LayerMask AllLayer = 0;

    void Awake()
    {
        // Awake only ORs this object's mask in; the object joins the list in OnEnable.
        AllLayer |= Layer;
        multiOutline = GetComponent<MultiOutline>();
    }


    void OnEnable()
    {
        list.Add(this);
        if(autoActivate)
            Activate();
    }

    void OnDisable()
    {
        list.Remove(this);
        if (autoActivate)
        {
            Deactivate();
        }
    }

    [SerializeField]
    bool isActivate = false;

    public bool IsActivate
    {
        get { return isActivate; }
    }

    LayerMask revertLayer;

    public void Activate()
    {
        // The isActivate guard stops a second call from overwriting revertLayer with the x-ray
        // layer.
        if (!isActivate)
        {
            XRayCamera.Instance.camera.enabled = true;
            // Only the root object's layer is saved, and Deactivate writes that value back onto
            // every outlined renderer.
            revertLayer = gameObject.layer;
            // Layer is a bitmask but GameObject.layer needs an index, so the highest set bit is
            // taken with log base 2; e.g. a mask of 256 gives layer 8.
            int layerIndex = Mathf.FloorToInt(Mathf.Log(Layer.value, 2));
            foreach (var comboOutliner in multiOutline.ComboOutliners)
            {
                foreach (var renderer in comboOutliner.Renderers)
                {
                    renderer.gameObject.layer = 
                        layerIndex;
                }
            }
            multiOutline.Activate();
            isActivate = true;
        }
    }

    public void Deactivate()
    {
        if (isActivate)
        {
            XRayCamera.Instance.camera.enabled = list.Exists(x => x != this && x.isActivate);
            foreach (var comboOutliner in multiOutline.ComboOutliners)
            {
                foreach (var renderer in comboOutliner.Renderers)
                {
                    renderer.gameObject.layer = revertLayer;
                }
            }
            multiOutline.Deactivate();
            isActivate = false;
        }
    }
}
