/*
 * Keeps a unit's renderers switched between their own materials and one tactical material. Start
 * gathers every MeshRenderer and SkinnedMeshRenderer in the object and its children and saves each
 * renderer's material array, but only when tacticalMaterial is set. It then hooks SwapMaterial to
 * GameManager's onTactical event. Each call reads Global.currentMode, filling every slot with the
 * tactical material in Tactic mode and putting the saved arrays back otherwise. Renderers on the
 * "UnitShadow" layer are never changed. OnDisable restores the saved look and unhooks the handler,
 * and OnEnable hooks it again once Start has run.
 */
using UnityEngine;

public class MultiMaterialSwap: MonoBehaviour
{
	public Material tacticalMaterial;
	
	#region private properties
	/// <summary>
	/// Renderers found by Start. A null array here means Start found no tactical material, and
	/// SwapMaterial and OnEnable then do nothing.
	/// </summary>
	private MeshRenderer[] meshRenderer;
	private SkinnedMeshRenderer[] skinnedMeshRenderer;
	/// <summary>
	/// Parallel to the renderer arrays: entry [i] holds the materials that renderer [i] had at
	/// Start, one per slot.
	/// </summary>
	private Material[][] defaultMeshRendererMaterial;
	private Material[][] defaultSkinedMeshRendererMaterial;
	#endregion

	void Start()
	{
		// The layer index is static, so every instance shares one name lookup; -1 means it has not
		// been looked up yet.
		if (shadowLayer == -1)
		{
			shadowLayer = LayerMask.NameToLayer("UnitShadow");
		}

		// Without a tactical material nothing is collected and no handler is hooked, so the
		// component stays inert.
		if (tacticalMaterial != null)
		{
			meshRenderer = this.GetComponentsInChildren<MeshRenderer>();
			if (meshRenderer.Length > 0)
			{
				if (defaultMeshRendererMaterial == null)
				{
					defaultMeshRendererMaterial = new Material[meshRenderer.Length][];
				}
				for (int i=0; i < meshRenderer.Length; i++)
				{ //%% i 값에 해당하는 배열을 준비
					if (defaultMeshRendererMaterial[i] == null)
					{
						// Each inner array is sized to the renderer's slot count at Start.
						// Restoring later assigns this exact array back, with the same length.
						defaultMeshRendererMaterial[i] = new Material[meshRenderer[i].materials.Length];
					}
					for (int j=0; j < defaultMeshRendererMaterial[i].Length; j++)
					{ //%% i<j> 에 해당하는 배열의 마티리얼을 채워준다.
						defaultMeshRendererMaterial[i][j] = meshRenderer[i].materials[j];
					}
				}
			}

			skinnedMeshRenderer = this.GetComponentsInChildren<SkinnedMeshRenderer>();
			if (skinnedMeshRenderer.Length > 0)
			{
				if (defaultSkinedMeshRendererMaterial == null)
				{
					defaultSkinedMeshRendererMaterial = new Material[skinnedMeshRenderer.Length][];
				}
				for (int i=0; i < skinnedMeshRenderer.Length; i++)
				{
					if (defaultSkinedMeshRendererMaterial[i] == null)
					{
						defaultSkinedMeshRendererMaterial[i] = new Material[skinnedMeshRenderer[i].materials.Length];
					}
					for (int j=0; j < defaultSkinedMeshRendererMaterial[i].Length; j++)
					{
						defaultSkinedMeshRendererMaterial[i][j] = skinnedMeshRenderer[i].materials[j];
					}
				}
			}

			// The handler is hooked only after the defaults are saved, so the first restore always
			// has arrays to put back.
			if (tacticalMaterial != null && GameManager.instance != null)
			{
				GameManager.instance.onTactical += SwapMaterial;
			}
		}
	}
	
	/// <summary>
	/// A re-enabled object subscribes again once Start has gathered its renderers, since OnDisable unsubscribes.
	/// </summary>
	void OnEnable()
	{
		if (meshRenderer != null && GameManager.instance != null)
		{
			GameManager.instance.onTactical += SwapMaterial;
		}
	}

	/// <summary>
	/// Swaps the material.
	/// </summary>
	public void SwapMaterial()
	{
		// One handler serves both directions: the current mode, not the event, decides whether to
		// apply or restore.
		if (Global.currentMode == GameMode.Tactic)
		{
			if (meshRenderer != null)
			{
				for (int i=0; i < meshRenderer.Length; i++)
				{
					// Destroyed child renderers read as null and are skipped. Shadow-layer
					// renderers keep their materials in both branches.
					if (meshRenderer[i] != null && meshRenderer[i].gameObject.layer != shadowLayer)
					{
						// A new array is built and assigned as a whole. For a renderer with 3
						// slots, this gives [tactical, tactical, tactical].
						Material[] swappedMaterials = new Material[meshRenderer[i].materials.Length];
						for (int j=0; j < meshRenderer[i].materials.Length; j++)
						{
							swappedMaterials[j] = tacticalMaterial;
						}
						meshRenderer[i].materials = swappedMaterials; //%% 완성된 인스턴스를 저장.
					}
				}
			}

			if (skinnedMeshRenderer != null)
			{
				for (int i=0; i < skinnedMeshRenderer.Length; i++)
				{
					if (skinnedMeshRenderer[i] != null && skinnedMeshRenderer[i].gameObject.layer != shadowLayer)
					{
						Material[] swappedMaterials = new Material[skinnedMeshRenderer[i].materials.Length];
						for (int j=0; j < skinnedMeshRenderer[i].materials.Length; j++)
						{
							swappedMaterials[j] = tacticalMaterial;
						}
						skinnedMeshRenderer[i].materials = swappedMaterials;
					}
				}
			}
		}
		else
		{
			if (meshRenderer != null)
			{
				for (int i=0; i < meshRenderer.Length; i++)
				{
					if (meshRenderer[i] != null && meshRenderer[i].gameObject.layer != shadowLayer)
					{	// %% 첫 인스턴스를 정보를 입력.
						// Index i matches the order GetComponentsInChildren returned in Start, so
						// each renderer gets back its own saved array.
						meshRenderer[i].materials = defaultMeshRendererMaterial[i];
					}
				}
			}

			if (skinnedMeshRenderer != null)
			{
				for (int i=0; i < skinnedMeshRenderer.Length; i++)
				{
					if (skinnedMeshRenderer[i] != null && skinnedMeshRenderer[i].gameObject.layer != shadowLayer)
					{
						skinnedMeshRenderer[i].materials = defaultSkinedMeshRendererMaterial[i];
					}
				}
			}
		}
	}

	void OnDisable()
	{
		// Restores only when the tactical look can be on, so a disabled unit does not keep the
		// tactical material.
		if (Global.currentMode == GameMode.Tactic)
		{
			if (meshRenderer != null)
			{
				for (int i=0; i < meshRenderer.Length; i++)
				{
					if (meshRenderer[i] != null && meshRenderer[i].gameObject.layer != shadowLayer)
					{
						meshRenderer[i].materials = defaultMeshRendererMaterial[i];
					}
				}
			}
			
			if (skinnedMeshRenderer != null)
			{
				for (int i=0; i < skinnedMeshRenderer.Length; i++)
				{
					if (skinnedMeshRenderer[i] != null && skinnedMeshRenderer[i].gameObject.layer != shadowLayer)
					{
						skinnedMeshRenderer[i].materials = defaultSkinedMeshRendererMaterial[i];
					}
				}
			}
		}

		if (tacticalMaterial != null && GameManager.instance != null)
		{
			// Unhooked here and rehooked in OnEnable, so a disabled unit ignores mode changes.
			GameManager.instance.onTactical -= SwapMaterial;
		}
	}

	private static int shadowLayer = -1;
}
