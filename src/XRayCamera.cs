/*
 * Provides the locally owned camera that draws x-ray outlines. It renders only the layers in its
 * mask and stays disabled until an XRayObject activates it. With SeeAll it takes XRayObject's
 * combined mask, both at Start and through OnUpdateAllLayer. Fog is turned on for this camera's
 * render only and restored afterwards.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class XRayCamera : Photon.MonoBehaviour {

    static XRayCamera _instance;
    public static XRayCamera Instance
    {
        get {
            if (_instance == null)
            {
                var objects = FindObjectsOfType<XRayCamera>();
                foreach (var xRayCamera in objects)
                {
                    // Skips cameras owned by others in a room; because the loop does not stop
                    // early, the last qualifying camera found is kept.
                    if(!xRayCamera.photonView.isMine && PhotonNetwork.inRoom)
                        continue;
                    _instance = xRayCamera;
                }
            }
            return _instance;
        }
    }

    protected virtual void Awake()
    {
        camera = GetComponent<Camera>();
        if (_instance == null)
        {
            // Only the first owned camera claims the instance, sets its mask and subscribes.
            if (!photonView.isMine && PhotonNetwork.inRoom)
            {
                return;
            }
            _instance = this;
            camera.cullingMask = Layer;
            XRayObject.OnUpdateAllLayer += SetAllLayerMask;
            camera.enabled = false;
        }
    }

    protected virtual void OnDestroy()
    {
        // Unsubscribes only if this object held the instance, matching the subscription in Awake.
        if (_instance == this)
        {
            _instance = null;
            XRayObject.OnUpdateAllLayer -= SetAllLayerMask;
        }
    }

    [SerializeField]
    LayerMask layer;
    public LayerMask Layer
    {
        get { return layer; }
        // Setting Layer also applies it to the camera assigned in Awake.
        set { camera.cullingMask =  (int) (layer = value); }
    }
    public bool SeeAll = false;

    internal Camera camera;

    void Start()
    {
        if (SeeAll)
        {
            SetAllLayerMask(XRayObject.AllLayer);
        }
    }

    void SetAllLayerMask(LayerMask layerMask)
    {
        if (SeeAll)
        {
            camera.cullingMask = layerMask;
        }
    }

    bool revertFogState = false;
    void OnPreRender()
    {
        // RenderSettings.fog is global, so its value is saved before this camera renders and put
        // back afterwards, leaving other cameras as they were.
        revertFogState = RenderSettings.fog;
        RenderSettings.fog = enabled;
    }

    void OnPostRender()
    {
        RenderSettings.fog = revertFogState;
    }
}
