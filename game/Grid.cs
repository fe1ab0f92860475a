/*
 * Holds the grid's shared settings and converts between world positions and cell indices on the XZ
 * plane, with the grid's transform position as the corner of cell (0,0). Other scripts reach it
 * through the lazily cached static Instance. In the editor it draws grey cell lines and a frame in
 * the object's local space, and the frame turns green when selected, unless Preferences turns this
 * off. On Start it adds four box colliders around the grid and passes matching bounds to the touch
 * camera.
 */
using UnityEngine;

// A script that contains information about the grid (positions, size, nodesDimension etc)
public class Grid : MonoBehaviour
{
    // quickly accessible props
    public Transform Node;
    public Transform NodeParent;
    public Transform TowerParent;
    public Transform DestroyTowerParent;
    public Transform EnemyParent;
    public Transform DropBoxParent;
	public Transform ObjectParent;
	public Transform _camera;

    /// <summary>
    /// Filled by the Instance getter, which searches the scene only while this is null.
    /// </summary>
    private static Grid instance;
    [SerializeField]
    private Preferences _preferences;
    public Coordinate GridDimension = new Coordinate(10, 10);

    public float GridSize = 2f;
    public Rect gridArea = new Rect();
    public Transform[] Items = new Transform[0];

    // Getters and Setters
    public static Grid Instance
    {
        // The first call searches the scene; if no Grid exists it returns null and searches again
        // on the next call.
        get
        {
            if (instance == null)
                instance = FindObjectOfType<Grid>();
            return instance;
        }
    }

    public Preferences Preferences
    {
        get { return _preferences; }
        set { _preferences = value; }
    }

    public bool ShowNodeGizmos
    {
        // With no Preferences asset assigned, gizmos default to shown and assignments are silently
        // dropped.
        get { return _preferences != null ? _preferences.ShowNodeGizmos : true; }
        set
        {
            if (_preferences != null)
                _preferences.ShowNodeGizmos = value;
        }
    }

    public bool ShowGridGizmos
    {
        get { return _preferences != null ? _preferences.ShowGridGizmos : true; }
        set
        {
            if (_preferences != null)
                _preferences.ShowGridGizmos = value;
        }
    }

    void OnDrawGizmos()
    {
        if (ShowGridGizmos)
        {
            // Colour and matrix are restored afterwards so gizmos drawn later by other scripts are
            // not grey or in this grid's local space.
            Color defaultColor = Gizmos.color;
            Matrix4x4 defaultMatrix = Gizmos.matrix;
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.color = Color.grey;
            GridGizmo(GridDimension);
            GridFrameGizmo(GridDimension);
            Gizmos.color = defaultColor;
            Gizmos.matrix = defaultMatrix;
        }
    }

    void OnDrawGizmosSelected()
    {
        if (ShowGridGizmos)
        {
            Color defaultColor = Gizmos.color;
            Matrix4x4 defaultMatrix = Gizmos.matrix;
            Gizmos.matrix = transform.localToWorldMatrix;
            // Only the frame is redrawn, in green over the grey one, while the grid is selected.
            Gizmos.color = Color.green;
            GridFrameGizmo(GridDimension);
            Gizmos.color = defaultColor;
            Gizmos.matrix = defaultMatrix;
        }
    }

    // Gizmo methods for drawing the grid
	private void GridFrameGizmo (Coordinate GridDimension)
	{
		// The corners are (0,0) and (x*GridSize, y*GridSize) in local XZ, so a 10x10 grid of size
		// 2 spans 20 by 20 units.
		Gizmos.DrawLine(new Vector3(0, 0, 0), new Vector3(0, 0, GridDimension.y * GridSize));
		Gizmos.DrawLine(new Vector3(0, 0, 0), new Vector3(GridDimension.x * GridSize, 0, 0));
		Gizmos.DrawLine(new Vector3(GridDimension.x * GridSize, 0, 0), new Vector3(GridDimension.x * GridSize, 0, GridDimension.y * GridSize));
		Gizmos.DrawLine(new Vector3(0, 0, GridDimension.y * GridSize), new Vector3(GridDimension.x * GridSize, 0, GridDimension.y * GridSize));
	}
	
	private void GridGizmo (Coordinate GridDimension)
	{
		// vertical lines
		for(int i=1; i < GridDimension.x; i++)
		{
			Gizmos.DrawLine(new Vector3(i * GridSize, 0, 0), new Vector3(i*GridSize, 0, GridDimension.y * GridSize));
		}
 
		// horizontal lines
		for(int j=1; j < GridDimension.y; j++)
		{
			Gizmos.DrawLine (new Vector3(0, 0, j * GridSize), new Vector3(GridDimension.x * GridSize, 0, j*GridSize));
		}
	}

    // Method that accepts a position and returns the position in the grid
    // This is used by towers to snap their positions to the ends of grid cells
    public Vector3 WorldToGridCoordinates(Vector3 point)
	{
		// Returns cell indices, not a world position: the offset from the grid origin is divided
		// by GridSize and truncated toward zero, so an offset of 5 with size 2 gives 2.5, then 2.
		// Offsets between -GridSize and 0 also truncate to 0.
		Vector3 gridPoint = new Vector3( (int)((point.x-this.transform.position.x)/GridSize), 0,
           (int)((point.z - this.transform.position.z) / GridSize));
		return gridPoint;
	}

	public Vector3 GridToWorldCoordinates(Coordinate coordinate)
	{
		return GridToWorldCoordinates(coordinate, GridSize);
	}
	
	public Vector3 GridToWorldCoordinates(Coordinate coordinate, float gridSize)
	{
        // Returns the centre of the cell as origin + index*size + size/2, so cell 2 with size 2
        // gives origin+5, which WorldToGridCoordinates maps back to 2.
        Vector3 worldPosition = new Vector3(this.transform.position.x + (coordinate.x * gridSize + (gridSize / 2)), 0,
            this.transform.position.z + (coordinate.y * gridSize + (gridSize / 2)));
		return worldPosition;
	}

	public bool IsInsideGridBounds(Vector3 point)
	{
		var gridOriginX = this.transform.position.x;
		var gridBoundX = gridOriginX + GridDimension.x*GridSize;
 
		var gridOriginY = this.transform.position.z;
		var gridBoundY = gridOriginY + GridDimension.y*GridSize;
 
		// Both edges are inclusive, so a point exactly on the far edge (origin+20 for 10 cells of
		// size 2) passes here, while the Coordinate overload rejects index 10.
		return (point.x >= gridOriginX && point.x <= gridBoundX && point.z >= gridOriginY && point.z <= gridBoundY);
	}

    public bool IsInsideGridBounds(Coordinate coordinate)
    {
        // Upper bounds are exclusive, matching valid indices 0 to GridDimension-1.
        return (coordinate.x >= 0 && coordinate.x < GridDimension.x && coordinate.y >= 0 && coordinate.y < GridDimension.y);
    }

    void Awake()
	{
		// Items is cleared on Awake, so any serialized entries are not available at runtime.
		Items = null;
	}

	void Start()
	{
		// gridArea starts at (12,12) and is 12 larger than the grid's extent, for example 32x32
		// for a 20x20 grid.
		gridArea.position = new Vector2 (12, 12);	
		gridArea.size = new Vector2 (GridDimension.x * GridSize + 12, GridDimension.y * GridSize + 12);

		Vector2 lowerLeft = Vector2.zero;
		Vector2 upperRight = Vector2.zero;
		// left
		BoxCollider leftFrameBoundry = gameObject.AddComponent<BoxCollider>();
		// The walls are 100 tall and 16 thick in local space; for a 20x20 grid the left one is
		// centred at (-12,0,4) and spans z from -32 to 40, past both the bottom and top walls.
		leftFrameBoundry.center = new Vector3(-12, 0, ((GridDimension.y * GridSize) / 2)-6);
		leftFrameBoundry.size = new Vector3(16, 100, ((GridDimension.y * GridSize) + 8) + (4*11));

		// The camera bounds sit 10 units outside the near edges and 14 past the far ones; for a
		// 20x20 grid at the origin they run from (-10,-10) to (34,34).
		lowerLeft.x = (-10) + transform.localPosition.x;

		// right
		BoxCollider rightFrameBoundry = gameObject.AddComponent<BoxCollider>();
		rightFrameBoundry.center = new Vector3(GridDimension.x * GridSize + 12, 0, ((GridDimension.y * GridSize) / 2) - 6);
		rightFrameBoundry.size = new Vector3(16, 100, ((GridDimension.y * GridSize) + 8) + (4*11));

		upperRight.x = (GridDimension.x * GridSize + 14) + transform.localPosition.x;

		// bottom
		BoxCollider bottomFrameBoundry = gameObject.AddComponent<BoxCollider>();
		// For a 20-unit grid the bottom wall spans z from -32 to -16, and the top wall, centred at
		// 32, spans z from 24 to 40.
		bottomFrameBoundry.center = new Vector3((GridDimension.x * GridSize) / 2, 0, -24);
		bottomFrameBoundry.size = new Vector3((GridDimension.x * GridSize) + 8, 100, 16);

		lowerLeft.y = (-10) + transform.localPosition.z;

		// up
		BoxCollider upperFrameBoundry = gameObject.AddComponent<BoxCollider>();
		upperFrameBoundry.center = new Vector3((GridDimension.x * GridSize) / 2, 0, GridDimension.y * GridSize + 12);
		upperFrameBoundry.size = new Vector3((GridDimension.x * GridSize) + 8, 100, 16);

		upperRight.y = (GridDimension.y * GridSize + 14) + transform.localPosition.z;

		if (_camera == null) {
			// With no camera assigned, the first MobileTouchCamera under the scene root is used,
			// and Start needs one to exist.
			_camera = transform.root.GetComponentInChildren<BitBenderGames.MobileTouchCamera> ().transform;
		}
		// The boundary Vector2 values carry the world z extent in their y component.
		_camera.gameObject.GetComponent<Camera> ().GetComponent<BitBenderGames.MobileTouchCamera> ().BoundaryMin = lowerLeft;
		_camera.gameObject.GetComponent<Camera> ().GetComponent<BitBenderGames.MobileTouchCamera>().BoundaryMax = upperRight;
	}
}
