/*
 * Swaps every child mesh and skinned mesh renderer to one tactical material while the game is in
 * tactic mode, and puts back each renderer's own material otherwise. Start records the default
 * materials by index and subscribes SwapMaterial to GameManager's onTactical event. OnEnable
 * subscribes again and OnDisable unsubscribes; OnDisable also restores the defaults if the object
 * is disabled during tactic mode. Renderers on the UnitShadow layer are skipped by every swap and
 * restore.
 */
using UnityEngine;

public class MaterialSwap : MonoBehaviour {

    public Material tacticalMaterial;
    /// <summary>
    /// The renderer arrays line up index for index with the default material arrays filled in
    /// Start.
    /// </summary>
    private MeshRenderer[] meshRenderer;
	private SkinnedMeshRenderer[] skinnedMeshRenderer;
    private Material[] defaultMeshRendererMaterial ;
    private Material[] defaultSkinedMeshRendererMaterial ;


    void Start()
    {
        // The layer id is static and shared by all instances. If no UnitShadow layer exists, it
        // stays -1 and the lookup repeats in each Start.
        if(shadowLayer == -1) {
            shadowLayer = LayerMask.NameToLayer("UnitShadow") ;
        }

        // Without a tactical material nothing is gathered and the arrays stay null. OnEnable then
        // never subscribes, and SwapMaterial has nothing to change.
        if(tacticalMaterial != null)
        {
            meshRenderer = GetComponentsInChildren<MeshRenderer>();
            if(meshRenderer.Length > 0)
            {
                defaultMeshRendererMaterial = new Material[meshRenderer.Length];
                for(int i=0;i<meshRenderer.Length;i++)
                    defaultMeshRendererMaterial[i] = meshRenderer[i].sharedMaterial;
            }
            skinnedMeshRenderer = GetComponentsInChildren<SkinnedMeshRenderer>();
            if(skinnedMeshRenderer.Length > 0)
            {
                defaultSkinedMeshRendererMaterial = new Material[skinnedMeshRenderer.Length];
                for(int i=0;i<skinnedMeshRenderer.Length;i++)
                    defaultSkinedMeshRendererMaterial[i] = skinnedMeshRenderer[i].sharedMaterial;
            }

            // Unity runs OnEnable before Start, so on first enable meshRenderer is still null and
            // OnEnable skips. This line makes the first subscription.
            if(tacticalMaterial != null && GameManager.instance != null)
                GameManager.instance.onTactical += SwapMaterial;
        }
    }
    private static int shadowLayer = -1; 

    // A re-enabled object subscribes again once Start has gathered its renderers.
    void OnEnable()
    {
        // meshRenderer is non-null only after Start has gathered renderers, which happens only
        // when a tactical material is set.
        if(meshRenderer != null && GameManager.instance != null)
            GameManager.instance.onTactical += SwapMaterial;
    }

    public void SwapMaterial()
    {
        // The mode is read when the event fires, so the same handler covers both entering and
        // leaving tactic mode.
        if(Global.currentMode == GameMode.Tactic)
        {
            if(meshRenderer != null)
            {
                for(int i=0;i<meshRenderer.Length;i++)
                {
                    // The null check covers child renderers destroyed since Start.
                    if(meshRenderer[i] != null && meshRenderer[i].gameObject.layer != shadowLayer) {
                        meshRenderer[i].sharedMaterial = tacticalMaterial;
                    }
                }
            }
                
            if(skinnedMeshRenderer != null)
            {
                for(int i=0;i<skinnedMeshRenderer.Length;i++)
                {
                    if(skinnedMeshRenderer[i] != null && skinnedMeshRenderer[i].gameObject.layer != shadowLayer) {
                        skinnedMeshRenderer[i].sharedMaterial = tacticalMaterial;
                    }
                }
            }
                
        }
        else
        {
            if(meshRenderer != null)
            {
                for(int i=0;i<meshRenderer.Length;i++)
                {
                    if(meshRenderer[i] != null && meshRenderer[i].gameObject.layer != shadowLayer) {
                        // Each renderer gets back the material recorded at its own index in Start.
                        meshRenderer[i].sharedMaterial = defaultMeshRendererMaterial[i];
                    }
                }
            }

            if(skinnedMeshRenderer != null)
            {
                for(int i=0;i<skinnedMeshRenderer.Length;i++)
                {
                    if(skinnedMeshRenderer[i] != null && skinnedMeshRenderer[i].gameObject.layer != shadowLayer) {
                        skinnedMeshRenderer[i].sharedMaterial = defaultSkinedMeshRendererMaterial[i];
                    }
                }
            }
        }
    }

    void OnDisable()
    {
        // Defaults are restored only in tactic mode; in other modes the renderers already show
        // them.
        if(Global.currentMode == GameMode.Tactic)
        {
            if(meshRenderer != null)
            {
                for(int i=0;i<meshRenderer.Length;i++)
                {
                    if(meshRenderer[i] != null && meshRenderer[i].gameObject.layer != shadowLayer) {
                        meshRenderer[i].sharedMaterial = defaultMeshRendererMaterial[i];
                    }
                }
            }
            
            if(skinnedMeshRenderer != null)
            {
                for(int i=0;i<skinnedMeshRenderer.Length;i++)
                {
                    if(skinnedMeshRenderer[i] != null && skinnedMeshRenderer[i].gameObject.layer != shadowLayer) {
                        skinnedMeshRenderer[i].sharedMaterial = defaultSkinedMeshRendererMaterial[i];
                    }
                }
            }
        }

        // Unsubscribes so a disabled object is not swapped by later tactical events; OnEnable
        // subscribes again.
        if(tacticalMaterial != null && GameManager.instance != null)
            GameManager.instance.onTactical -= SwapMaterial;
    }
}
