/*
 * Builds a path through a graph of Node objects and draws it as meshes. Starting at StartNode,
 * CreateLink follows each node's NextNode, activating nodes and meshing each link into that node's
 * pathIndicator. It also queues samples for one combined Path mesh, which CreatePath then builds.
 * UpdateLink lets a junction (more than two links) move to its next link, and the chain from
 * CurrentNode is torn down and rebuilt. ChangeLink and CheckDirection keep neighbours from
 * pointing at each other, and activeLoop steers choices away from a registered loop. Awake must
 * run before Initialize, which must run before any UpdateLink.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PathManager : MonoBehaviour {
	public Node StartNode;
	public GameObject NodeParent;

	public GameObject Path;
	public Material PathMaterial;

	[Range(0.01f,1)]
	public float CurveAmount = 1;

	public float PathElevation = 0.001f;

	public AudioClip PathClick;

	public MeshBuilder meshBuilder;

	/// <summary>
	/// Scratch queue for one link's mesh. DrawLineLink drains it completely on every call.
	/// </summary>
	MeshData linkMeshData = new MeshData(new Queue<Vector3>(), new Queue<Quaternion>());

	/// <summary>
	/// Nodes of the loop registered by AddLoopNode. ChangeLink avoids choosing them and clears the
	/// set when a loop member changes link.
	/// </summary>
	HashSet<Node> activeLoop;

	Node currentNode;
	public Node CurrentNode {
		get {
			return currentNode;
		}
		// On each assignment, if the node being left is targetRemoveNode, its link back to
		// toRemoveNode is dropped. Both markers then move one step along the chain. This repeats
		// until a node still has two or more links.
		set {
			//First node targets help remove first link
			if (removedFirstLink == false && currentNode == targetRemoveNode && currentNode != null) {
				// toRemoveNode is expected to be among this node's links; LinkIndex is then found
				// again because removal shifts later entries.
				List<Node> tempLinkNodes = new List<Node>(currentNode.LinkNodes);
				tempLinkNodes.RemoveAt(System.Array.IndexOf(currentNode.LinkNodes, toRemoveNode));
				currentNode.LinkNodes = tempLinkNodes.ToArray();
				currentNode.LinkIndex = System.Array.IndexOf(currentNode.LinkNodes, currentNode.NextNode);
				
				toRemoveNode = currentNode;
				targetRemoveNode = currentNode.NextNode;
				// A node left with fewer than 3 links is no longer a junction, so its arrow is
				// hidden. Its link and its previous node's link are redrawn in the non-junction
				// shape without touching the path mesh.
				if (currentNode.LinkNodes.Length < 3) {
					currentNode.directionIndicator.SetActive(false);
					DrawLineLink(currentNode, currentNode.NextNode, false);
					DrawLineLink(currentNode.PreviousNode, currentNode.PreviousNode.NextNode, false);
				}
				if (currentNode.LinkNodes.Length >=2) {
					removedFirstLink = true;
				}
			}
			currentNode = value;
		}
	}


	float gridSize;
	float curveStep;
	float stepSize;

	public static PathManager instance;

	void Awake() {
		instance = this;
		beizer = new Bezier();
		beizer.Grid = Grid.Instance.transform;

		if (Path != null) {
			pathMesh = new Mesh();
			pathMeshData = new MeshData(new Queue<Vector3>(), new Queue<Quaternion>());
			Path.GetComponent<MeshFilter>().sharedMesh = pathMesh;
			Path.GetComponent<MeshRenderer>().material = PathMaterial;
		}

		activeLoop = new HashSet<Node>();
		// currentNode is still null here, so the setter's removal step cannot fire.
		CurrentNode = StartNode;

		curveStep = meshBuilder.CurveStep;
		// Spaces curveStep samples so that t runs from 0 to 1 inclusive. For example, 5 steps
		// gives 0.25, and t takes the values 0, 0.25, 0.5, 0.75, 1.
		stepSize = 1/ (curveStep-1);
		gridSize = Grid.Instance.GridSize;

		// Width is changed in place: for Width 1 and gridSize 2, halving gives 0.5 and scaling
		// gives 1.
		meshBuilder.Width /= 2;
		meshBuilder.Width *= gridSize;
	}

	PathNavigation pathNavigation;
	//Creates the Beginning/Pre-Determined Path
	public void Initialize() {
		pathNavigation = PathNavigation.instance;

		if (StartNode == null || StartNode.NodeType != NodeType.StartNode) {
			Debug.LogWarning("Unassigned Start Node in " + this.name);
			return;
		}
		if (StartNode.NextNode == null) {
			Debug.LogWarning("Start Node is not connected to any nodes");
		}
		else if (StartNode.NextNode.NextNode == StartNode) {
			// Start and its neighbour point at each other, so the neighbour moves on to another
			// link.
			ChangeLink(StartNode.NextNode);
		}
		if (StartNode.LinkNodes.Length > 1) {
			Debug.LogWarning("Start Node should not link to more than 1 node");
		}
		// Seeds the link-removal markers that the CurrentNode setter moves along.
		targetRemoveNode = StartNode.NextNode;
		toRemoveNode = StartNode;

		CreateLink(StartNode);
		StartNode.PathTravelled = StartNode.PathPositions;

		if (Path != null) {
			Path.transform.position += new Vector3(0,PathElevation,0);
		}

		// Hides the node holder once the chain and its meshes are built.
		NodeParent.SetActive(false);
	}

	//Changes the link of two nodes to the next selected
	public void UpdateLink(Node selectedNode) {
		// Only junctions respond. The active chain from CurrentNode is deactivated and then
		// rebuilt through the new choice.
		if (selectedNode != null && selectedNode.LinkNodes.Length > 2) {
			ClearLink(CurrentNode);
			ChangeLink(selectedNode);
			CreateLink(CurrentNode);

			if (pathNavigation.GetFirstIndex() == 0 && CurrentNode.NodeType != NodeType.StartNode) {
				pathNavigation.UpdatePath();
			}
			AudioManager.instance.Play2DSoundFX(PathClick);
		}
	}

	void ChangeLink(Node node) {
		// Moves to the next link cyclically. With links [A,B,C], index 0 and previous B, index 1
		// gives B, which is the previous node, so it steps again to C.
		node.LinkIndex = (node.LinkIndex + 1) % node.LinkNodes.Length;
		node.NextNode = node.LinkNodes[node.LinkIndex];

		if (node.NextNode == node.PreviousNode && node.LinkNodes.Length > 2) {
			node.LinkIndex = (node.LinkIndex + 1) % node.LinkNodes.Length;
			node.NextNode = node.LinkNodes[node.LinkIndex];
		}

		// Makes just one more step, so the result can still be in the loop if the following link
		// is also a member.
		if (activeLoop.Contains(node.NextNode)) {
			node.LinkIndex = (node.LinkIndex + 1) % node.LinkNodes.Length;
			node.NextNode = node.LinkNodes[node.LinkIndex];
		}

		if (activeLoop.Contains(node)) {
			activeLoop.Clear();
		}

		CheckDirection(node);
	}

	void CreateLink(Node node) {
		// Walks forward only through inactive nodes. It stops at a node with no next, or, after
		// activating one, when its next is already active.
		while (node.gameObject.activeSelf == false) {
			Node next = node.NextNode;

			if (next == null)
				break;

			node.gameObject.SetActive(true);

			node.transform.LookAt(next.transform.position);

			DrawLineLink(node, next, true);

			// An already active next node means the chain has closed on itself. Nodes from there
			// onward are flagged IsLoop until one already flagged is reached.
			if (next.gameObject.activeSelf == false) {
				next.PreviousNode = node;
				node = next;
				CheckDirection(node);
			}
			//Creates a loop
			else {
				Node current = next;
				while (current.IsLoop == false) {
					current.IsLoop = true;
					current = current.NextNode;
				}
			}
		}
		// node is now the chain's last node, which CreatePath uses to close a loop.
		if (Path != null) {
			CreatePath(node);
		}
	}

	void CheckDirection(Node node) {
		Node nextNode = node.NextNode;
		if (nextNode == null) {
			return;
		}
		// When the next node points straight back, it is moved to its next link, and the check
		// repeats one node further along.
		while (nextNode.NextNode == node && nextNode.LinkNodes.Length >= 2) {
			nextNode.LinkIndex = (nextNode.LinkIndex + 1) % nextNode.LinkNodes.Length;
			nextNode.NextNode = nextNode.LinkNodes[nextNode.LinkIndex];
			node = node.NextNode;
			nextNode = node.NextNode;
		}
	}

	void ClearLink(Node node) {
		// Deactivates forward until an inactive node, which stops a loop after one lap. It also
		// stops at a node without a next, which stays active.
		while (node.gameObject.activeSelf == true) {
			Node next = node.NextNode;
			if (next == null) {
				break;
			}
			node.Deactivate();	
			node = next;
		}
	}

	void DrawLineLink(Node node, Node nextNode, bool completePath) {
		Vector3 currentPos = node.transform.position;
		Quaternion currentRot = node.transform.rotation;

		Vector3 nextPos = nextNode.transform.position;

		float distance = Vector3.Distance(currentPos, nextPos);
		// 1-lerpValue is the fraction of the segment that the curve takes. With distance 4,
		// CurveAmount 1 and gridSize 1, that is 0.25, so the curve ends 1 unit from the node.
		// lerpOrth does the same for half a grid.
		float lerpValue = (distance-CurveAmount*gridSize)/distance;
		float lerpOrth = (distance-gridSize/2.0f)/distance;

		if (completePath) {
			node.PathPositions.Clear();
		}

		//IF the XZ is about to change by following a curve plot points
		if (node.PreviousNode != null && node.NextNode != null)
		{
			float previousDistance = Vector3.Distance(currentPos, node.PreviousNode.transform.position);
			float previousLerp = (previousDistance-CurveAmount*gridSize)/previousDistance;

			// Quadratic Bezier: it enters from the previous segment, uses the node as its control
			// point, and leaves along the next segment.
			beizer.Points[0] = Vector3.Lerp (currentPos, node.PreviousNode.transform.position, 1-previousLerp);
			beizer.Points[2] = Vector3.Lerp(currentPos, nextPos, 1-lerpValue);
			beizer.Points[1] = currentPos;

			// The link mesh for a junction runs straight half a grid toward the next node instead
			// of curving. The path mesh still takes the curve.
			if (node.LinkNodes.Length > 2)
			{
				linkMeshData.AddQueue(Vector3.Lerp(currentPos, nextPos, 1-lerpOrth), currentRot);
			}
			else {
				for (int i=0; i<curveStep;i++) {
					linkMeshData.AddQueue(beizer.GetPoint(i*stepSize), Quaternion.LookRotation(beizer.GetDirection(i*stepSize)));
				}
			}

			if (completePath) {
				for (int i=0; i<curveStep;i++) {
					pathMeshData.AddQueue(beizer.GetPoint(i*stepSize), Quaternion.LookRotation(beizer.GetDirection(i*stepSize)));
					node.PathPositions.Add(beizer.GetPoint(i*stepSize));
				}
			}
		}
		else {
			// A node without a previous or next node contributes only its own position and
			// rotation.
			linkMeshData.AddQueue(currentPos, currentRot);
			if (completePath) {
				pathMeshData.AddQueue(currentPos, currentRot);
				node.PathPositions.Add(currentPos);
			}
		}

		//destination for each piece
		if (node.NextNode.NodeType != NodeType.EndNode) {
			// The link stops short of the next node by that node's curve length, or by half a grid
			// if it is a junction, leaving room for that node's own piece.
			linkMeshData.AddQueue(Vector3.Lerp(nextPos, currentPos, 1-(node.NextNode.LinkNodes.Length>2?lerpOrth:lerpValue)), currentRot);
		}
		else {
			// Only an end node is reached exactly, and its PathPositions become that single point.
			linkMeshData.AddQueue(nextPos, currentRot);
			if (completePath) {
				pathMeshData.AddQueue(nextPos, currentRot);
				node.NextNode.PathPositions.Clear();
				node.NextNode.PathPositions.Add(nextPos);
			}
		}

		// Vertices are offsets from the node, so the indicator's rotation is reset before its mesh
		// is rebuilt.
		meshBuilder.Initialize(linkMeshData.DequeuePos - currentPos, linkMeshData.DequeueRot);

		while (linkMeshData.Count != 0) {
			meshBuilder.AddTriangles(linkMeshData.DequeuePos - currentPos, linkMeshData.DequeueRot);
		}
		node.pathIndicator.transform.rotation = Quaternion.identity;
		meshBuilder.BuildMesh(node.pathIndicator.GetComponent<MeshFilter>().sharedMesh);
	}

	Node targetRemoveNode;
	Node toRemoveNode;
	bool removedFirstLink;

	Bezier beizer;
	Mesh pathMesh;
	MeshData pathMeshData;
	void CreatePath(Node node) {
		// A closed chain gets one extra curve around the node it closed on.
		if (node.IsLoop) {
			CreateCurve(node.transform.position, node.NextNode.transform.position, node.NextNode.NextNode.transform.position);
			for (int i=0; i<curveStep;i++) {
				pathMeshData.AddQueue(beizer.GetPoint(i*stepSize), Quaternion.LookRotation(beizer.GetDirection(i*stepSize)));
			}
		}

		pathMesh.Clear();

		// The mesh starts at the first slot of pathNavigation when its first index is 0. Otherwise
		// it starts at the current node's previous node.
		if (pathNavigation.GetFirstIndex()==0) {
			meshBuilder.Initialize(pathNavigation.GetFirstSlotT().position - transform.position, pathNavigation.GetFirstSlotT().rotation);
		}
		else {
			meshBuilder.Initialize(CurrentNode.PreviousNode.transform.position - transform.position, CurrentNode.PreviousNode.transform.rotation);
		}
		
		// Drains every sample queued by DrawLineLink across the chain, so the next build starts
		// empty.
		while (pathMeshData.Count != 0) {
			meshBuilder.AddTriangles(pathMeshData.DequeuePos - transform.position, pathMeshData.DequeueRot);
		}
		this.transform.rotation = Quaternion.identity;
		meshBuilder.BuildMesh(pathMesh);
	}

	public void AddLoopNode(Node node) {
		Node firstNode = node;
		activeLoop.Clear();

		// For A→B→C→A starting at A: A, B and C are added, A.PreviousNode becomes C, and the walk
		// stops back at A. A's positions then become the curve C→A→B.
		while (activeLoop.Contains(node) == false) {
			activeLoop.Add(node);
			node = node.NextNode;
			if (firstNode == node.NextNode) {
				firstNode.PreviousNode = node;
			}
		}

		node.PathPositions.Clear();
		CreateCurve(node.PreviousNode.transform.position, node.transform.position, node.NextNode.transform.position);

		for (int i=0; i<curveStep;i++) {
			node.PathPositions.Add(beizer.GetPoint(i*stepSize));
		}
	}

	void CreateCurve(Vector3 front, Vector3 middle, Vector3 back) {
		float distance = Vector3.Distance(middle, back);
		// Uses the same end-point fractions as DrawLineLink, so loop curves line up with link
		// curves.
		float lerpValue = (distance-CurveAmount*gridSize)/distance;
		
		float previousDistance = Vector3.Distance(middle, front);
		float previousLerp = (previousDistance-CurveAmount*gridSize)/previousDistance;
		
		beizer.Points[0] = Vector3.Lerp (middle, front, 1-previousLerp);
		beizer.Points[1] = middle; 
		beizer.Points[2] = Vector3.Lerp(middle, back, 1-lerpValue);
	}
}
