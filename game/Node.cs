/*
 * Represents one waypoint of a path graph: LinkNodes lists the nodes it can lead to, and NextNode
 * starts as the first of them. Awake needs Grid.Instance to read the cell size, sets up a trigger
 * collider and direction indicator for nodes with more than two links, then switches the node off.
 * In the editor it draws a coloured sphere, lines to each link and a forward ray, controlled by
 * the parent grid's node-gizmo setting.
 */
using System.Collections.Generic;
using UnityEngine;

// Script that handles only a single node in the grid (like nodeType, links etc)
public class Node : MonoBehaviour
{
    public Node PreviousNode;
    public Node NextNode;
	public bool IsLoop;

	public NodeType NodeType = NodeType.LinkNode;
    public int LinkIndex;
    public Node[] LinkNodes;

    public List<Vector3> PathPositions = new List<Vector3>();
	public List<Vector3> PathTravelled = new List<Vector3>();
    public Node NodeTravelled;
	public GameObject directionIndicator;
	public GameObject pathIndicator;
	public int Selected = 0; // while creating an asset default it to 0 others are 1 & 2
	Color defaultColor;

	public string strText;

	void Awake(){
        var gridSize = Grid.Instance.GridSize;

        // End nodes drop their links, so NextNode keeps its inspector value and the later length
        // checks see zero.
        if (this.NodeType == NodeType.EndNode)
        {
            this.LinkNodes = new Node[0];
        }
        else if (this.LinkNodes.Length > 0)
        {
            this.LinkIndex = 0;
            this.NextNode = this.LinkNodes[0];
        }

        // Only nodes with more than two links get a trigger sphere with a radius of half a cell,
        // for example 1 unit for size 2; an existing SphereCollider is reused instead of a second
        // one being added.
        if (this.LinkNodes.Length > 2)
        {
            var collider = default(SphereCollider);
            if (this.gameObject.GetComponent<SphereCollider>() != null)
                collider = this.gameObject.GetComponent<SphereCollider>();
            else
                collider = this.gameObject.AddComponent<SphereCollider>();
            collider.center = Vector3.zero;
            collider.radius = gridSize / 2;
            collider.isTrigger = true;
        }

		// The indicator shows only on nodes whose type is neither LinkNode nor EndNode and that
		// have more than two links, scaled to one cell.
		if (this.NodeType == NodeType.LinkNode || this.NodeType == NodeType.EndNode  || LinkNodes.Length <= 2)
		{
			directionIndicator.SetActive (false);
		}
		else
		{
			directionIndicator.SetActive (true);
			directionIndicator.transform.localScale = new Vector3 (gridSize, gridSize, gridSize);
		}

		// Each node gets its own empty mesh, so edits to one path indicator do not show on other
		// nodes.
		pathIndicator.GetComponent<MeshFilter> ().sharedMesh =  new Mesh ();
		// The node starts inactive once setup is done.
		gameObject.SetActive (false);
	}

	Transform parentGridT;
	Grid parentGrid;

	void OnDrawGizmos() {
		// Walks up the parents to the nearest Grid and caches it; parentGridT is only the cursor
		// for this walk.
		if (parentGrid == null) {
			parentGridT = transform.parent;
			while (parentGrid == null && parentGridT != null) {
				parentGrid = parentGridT.GetComponent<Grid> ();
				parentGridT = parentGridT.parent;
			}
		}

		if (parentGrid != null && parentGrid.ShowNodeGizmos) {
			defaultColor = Gizmos.color;
			// The selection state takes priority over node type; a node of any other type that has
			// links keeps the current gizmo colour.
			if (Selected == 1) {
				Gizmos.color = Color.green;
			} else if (Selected == 2) {
				Gizmos.color = Color.red;
			} else if (this.NodeType == NodeType.LinkNode) {
				Gizmos.color = Color.cyan;
			} else if (this.NodeType == NodeType.EndNode) {
				Gizmos.color = Color.magenta;
			} else if (this.LinkNodes.Length == 0) {
				Gizmos.color = Color.yellow;
			}
			Gizmos.DrawSphere (transform.position, Grid.Instance.GridSize / 3);
			Gizmos.color = defaultColor;

			foreach (var linkedNode in this.LinkNodes) {
				if (linkedNode != null) {
					Gizmos.DrawLine (this.transform.position, linkedNode.transform.position);
				}
			}
			Vector3 rayStart = new Vector3 (transform.position.x, (transform.position.y + 0.1f), transform.position.z);
			defaultColor = Gizmos.color;
			Gizmos.color = Color.yellow;
			// A short yellow ray, lifted 0.1 above the centre, shows which way the node faces.
			Gizmos.DrawRay (rayStart, transform.forward * 1);
			Gizmos.color = defaultColor;
		}
	}

	public static void drawString(string text, Vector3 worldPos, Color? colour = null){}

	public void Deactivate()
	{
		// Deactivating also clears IsLoop.
		IsLoop = false;
		gameObject.SetActive (false);
	}
}
