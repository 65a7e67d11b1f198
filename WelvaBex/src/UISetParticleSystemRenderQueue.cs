/*
 * Puts a renderer, and optionally its child particle systems' renderers, on a chosen render queue
 * and sorting order by giving each its own copy of its material. This runs at Start, from the
 * context menu, and in Update whenever renderQueue differs from the value last seen.
 */
using UnityEngine;

public class UISetParticleSystemRenderQueue : MonoBehaviour
{
    public int SortingOrder;
    public int renderQueue = 3000;
    /// <summary>
    /// Last value Update saw. It starts at 3000, so a renderQueue set to anything else is applied
    /// again on the first Update, after Start has already applied it.
    /// </summary>
    int _lastRenderQueue = 3000;
    public bool IncludingSubs;

    void Start()
    {
        UpdateRenderer();
    }
    
    [ContextMenu("UpdateRenderQueue")]
    void UpdateRenderer()
    {
        Renderer currentRender = GetComponent<Renderer>();
        if(currentRender == null)
        {
            ParticleSystem ps = GetComponent<ParticleSystem>();
            if(ps != null)
            {
                currentRender = ps.GetComponent<Renderer>();
            }
        }
        if(currentRender != null && currentRender.sharedMaterial != null)
        {
            // The copy is taken so the queue change reaches only this renderer and not others
            // sharing the material. Each call makes a new copy.
            var createMaterial = new Material(currentRender.sharedMaterial);
            createMaterial.renderQueue = this.renderQueue;
            currentRender.material = createMaterial;
            currentRender.sortingOrder = this.SortingOrder;
        }

        if(IncludingSubs)
        {
            // GetComponentsInChildren also returns this object's own ParticleSystem, so the root
            // renderer can get a second copy here.
            ParticleSystem[] particleSystems = this.GetComponentsInChildren<ParticleSystem>();
            foreach(var ps in particleSystems)
            {
                currentRender = ps.GetComponent<Renderer>();
                if (currentRender != null && currentRender.sharedMaterial != null)
                {
                    var createMaterial = new Material(currentRender.sharedMaterial);
                    createMaterial.renderQueue = this.renderQueue;
                    currentRender.material = createMaterial;
                    currentRender.sortingOrder = this.SortingOrder;
                }
            }
        }
    }

    void Update()
    {
        // Only renderQueue is watched; changing SortingOrder alone does not reapply.
        if (_lastRenderQueue != renderQueue)
        {
            _lastRenderQueue = renderQueue;
            UpdateRenderer();
        }
    }

    void OnDestroy()
    {

    }
}
