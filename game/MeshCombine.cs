/*
 * On Start, merges the meshes of all MeshFilters under this object, including its own if present,
 * into one new mesh on this object. Each part is baked with its world matrix and drawn with the
 * first filter's shared material. Source children are destroyed, or only deactivated when
 * RemoveChildObject is off and DisableChildObject is on. This object's own filter object is never
 * removed.
 */
using UnityEngine;

public class MeshCombine : MonoBehaviour {

    public bool DisableChildObject = false;
    public bool RemoveChildObject = true;

    // Use this for initialization
    void Start()
    {
        MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();

        // Every part ends up with this single material; because GetComponentsInChildren includes
        // this object, filters[0] can be this object's own filter.
        Material material = filters[0].gameObject.GetComponent<MeshRenderer>().sharedMaterial;

        CombineInstance[] combine = new CombineInstance[filters.Length];

        for (int i = 0; i < filters.Length; i++)
        {
            if (filters[i].sharedMesh != null)
            {
                combine[i].mesh = filters[i].sharedMesh;
                combine[i].transform = filters[i].transform.localToWorldMatrix;

                // Destroy takes effect at the end of the frame, so the mesh and matrix already
                // copied into combine stay usable for the merge below.
                if(RemoveChildObject && gameObject != filters[i].gameObject)
                {
                    Destroy(filters[i].gameObject);
                }
                else if(DisableChildObject && gameObject != filters[i].gameObject)
                {
                    filters[i].gameObject.SetActive(false);
                }
            }
        }
        // A filter without a mesh leaves its slot empty; only the filled slots are combined.
        combine = System.Array.FindAll(combine, part => part.mesh != null);

        MeshFilter thisFilter;
        MeshRenderer render;

        if (gameObject.GetComponent<MeshFilter>() != null)
        {
            thisFilter = gameObject.GetComponent<MeshFilter>();
        }
        else
        {
            thisFilter = gameObject.AddComponent<MeshFilter>();
        }

        thisFilter.mesh = new Mesh();
        thisFilter.mesh.name = "Mesh";
        thisFilter.mesh.CombineMeshes(combine);

        if (gameObject.GetComponent<MeshRenderer>() != null)
        {
            render = gameObject.GetComponent<MeshRenderer>();
        }
        else
        {
            render = gameObject.AddComponent<MeshRenderer>();
        }

        render.material = material;
    }
}
