/*
 * Holds many copies of one template mesh in a single Unity mesh, each copy (instance) owning a
 * fixed block of vertices and triangle indices in shared arrays. createGameObject must run first:
 * it builds the GameObject and Mesh, keeps the template arrays and event delegates, allocates
 * arrays for all instances and resets state. The add, update, restore and degenerate methods only
 * write the CPU-side arrays; updateMesh then copies the chosen arrays into the Mesh.
 * updateCurrentState polls the MahjongGrid for the tile in tile1 and the event in eventConcerned,
 * runs the matching delegate, and deactivates the object when that event ends.
 */
using UnityEngine;
using System;

public class MahjongRenderingComponent
{
	/// <summary>
	/// Chooses which arrays updateMesh copies into the Mesh; only FULL clears the Mesh first.
	/// </summary>
	public enum UpdateMesh : int
	{
		TRIANGLES = 0,
		VERTICIES = 1,
		DIFFUSE = 2,
		COLORS32 = 3,
		VERTICIES_AND_DIFFUSE = 4,
		FULL = 5
	};
	
	/// <summary>
	/// Called each update with the grid's timing coefficient for the current event, this
	/// component's material, its parent and child components and the grid.
	/// </summary>
	public delegate void delegateOnEvent(float p_coef01,
		Material p_material, MahjongRenderingComponent p_parent, MahjongRenderingComponent p_this, MahjongRenderingComponent p_child,
		MahjongGrid p_mahjongGrid);
	
	/// <summary>
	/// addInstanceWithoutUpdatingMesh passes the instance's first vertex index (vertexOffset), not
	/// the instance number, in the p_instanceIndex slot, so the callback must write the arrays from
	/// that index onward.
	/// </summary>
	public delegate void UpdateBoardRenderingComponentsUVs(MahjongGrid p_mahjongGrid, int p_tileIndex, int p_instanceIndex,
		Vector2[] p_diffuse, Vector2[] p_bump, Vector4[] p_tangent);
	
	/***********************************************/
	/* General public member methods.
	 */
	public MahjongRenderingComponent(MahjongRenderingComponent p_parent, MahjongRenderingComponent p_child)
	{
		// Parent and child are only passed through to the event delegates.
		this.parentBoard = p_parent;
		this.childBoard = p_child;
	}
	
	/********
	 */
	public void resetState()
	{
		// -1 marks no tile; with an event set, updateCurrentState logs an error for a negative
		// tile1.
		tile1 = -1;
		tile2 = -1;
		eventConcerned = MahjongGrid.BoardEvent.BOARD_EVENT_NONE;
		
		timeOfCreation = 0.0f;
		
		userFloat1 = 0.0f;
		userFloat2 = 0.0f;
		userFloat3 = 0.0f;
		userFloat4 = 0.0f;
		userFloat5 = 0.0f;
		userFloat6 = 0.0f;
		userFloat7 = 0.0f;
		
		// The bound of 10 matches the fixed length of both user arrays.
		for (int i = 0; i < 10; i++)
		{
			userIntArray1[i] = 0;
			userIntArray2[i] = 0;
		}
		
		isReadyToBeActivated = false;
		isManageActiveToFalse = false;
		// All indices set to 0 collapse every triangle onto vertex 0, so nothing draws until
		// instances are added and the triangles pushed; triangles must be allocated, so this
		// cannot follow freeMemory.
		for (int i = 0, count = triangles.Length; i < count; i++)
			triangles[i] = 0;
	}
	
	/********
	 */
	public void freeMemory()
	{
		// Only drops references; the GameObject and Mesh are not destroyed, and every other method
		// needs these arrays again.
		initVertices = null;
		initNormals = null;
		initColors = null;
		initDiffuse = null;
		initTangents = null;
		initBump = null;
		initTriangles = null;
		
		vertices = null;
		normals = null;
		colors = null;
		diffuse = null;
		tangents = null;
		bump = null;
		triangles = null;
		
		mesh = null;
		material = null;
		gameObject = null;
	}
	
	/********
	 */
	public void updateMesh(UpdateMesh p_resetMesh)
	{
		switch (p_resetMesh)
		{
			case UpdateMesh.VERTICIES_AND_DIFFUSE:
				mesh.vertices = vertices;
				mesh.uv = diffuse;
				break;
			case UpdateMesh.FULL:
				// Clearing first keeps the new vertex array from being checked against the old
				// triangle indices, which could point past it.
				mesh.Clear ();
				mesh.vertices = vertices;
				mesh.uv = diffuse;
				mesh.uv2 = bump;
				mesh.normals = normals;
				mesh.colors32 = colors;
				mesh.tangents = tangents;
				mesh.triangles = triangles;
				break;
			case UpdateMesh.VERTICIES:
				mesh.vertices = vertices;
				break;
			case UpdateMesh.DIFFUSE:
				mesh.uv = diffuse;
				break;
			case UpdateMesh.COLORS32:
				mesh.colors32 = colors;
				break;
			case UpdateMesh.TRIANGLES:
				// Used after restore or degenerate calls, which change only the triangles array.
				mesh.triangles = triangles;
				break;
		}
	}
	
	/********
	 */
	public bool updateCurrentState(MahjongGrid p_mahjongGrid)
	{
		// True only when this call deactivated the game object.
		bool updateMesh = false;
		
		// Inactive objects are skipped unless isReadyToBeActivated asks for their events to be
		// processed anyway.
		if (gameObject.activeSelf || isReadyToBeActivated == true)
		{
			if (eventConcerned != MahjongGrid.BoardEvent.BOARD_EVENT_NONE)
			{
				if (tile1 >= 0)
				{
					float coef01                    = 0.0f;
					bool isActive                   = false;
					bool isEventOccured             = false;
					delegateOnEvent delegateOnUpdate = null;
					
					switch (eventConcerned)
					{
					case MahjongGrid.BoardEvent.BOARD_EVENT_NEW_ADVICE:
						coef01                       = p_mahjongGrid.getAdviceTimeCoef01OfTile(tile1);
						isActive                     = p_mahjongGrid.isTileAdvice(tile1);
						delegateOnUpdate             = isActive == true ? delegateAdviceOnUpdate : delegateAdviceOffUpdate;
						// Advice ends once it is switched off and its coefficient has fallen back
						// to 0.
						isEventOccured               = isActive == false && coef01 <= 0.0f;
						break;
						
					case MahjongGrid.BoardEvent.BOARD_EVENT_NEW_ASSOCIATION:
						coef01                       = p_mahjongGrid.getAssociationTimeCoef01OfTile(tile1);
						isActive                     = p_mahjongGrid.isTileAssociated(tile1);
						delegateOnUpdate             = isActive == true ? delegateAssociatedOnUpdate : delegateAssociatedOffUpdate;
						// Unlike the other events, an association ends while still active, once
						// its coefficient reaches 1.
						isEventOccured               = isActive == true && coef01 >= 1.0f;
						break;
						
					case MahjongGrid.BoardEvent.BOARD_EVENT_UNDO:
						coef01                       = p_mahjongGrid.getUndoTimeCoef01OfTile(tile1);
						// Undo counts as active while its coefficient is under 1, so it ends
						// exactly when the coefficient reaches 1.
						isActive                     = coef01 < 1.0f;
						delegateOnUpdate             = isActive == true ? delegateUndoOnUpdate : delegateUndoOffUpdate;
						isEventOccured               = isActive == false && coef01 >= 1.0f;
						break;
						
					case MahjongGrid.BoardEvent.BOARD_EVENT_NEW_FULLY_SELECTED:
						isActive                     = p_mahjongGrid.isTileFullySelected(tile1);
						coef01                       = p_mahjongGrid.getFullySelectedTimeOfTile(tile1);
						delegateOnUpdate             = isActive == true ? delegateFullySelectedOnUpdate : delegateFullySelectedOffUpdate;
						isEventOccured               = isActive == false && coef01 <= 0.0f;
						break;
						
					case MahjongGrid.BoardEvent.BOARD_EVENT_COMBO:
						isActive                     = p_mahjongGrid.isTileComboActivated(tile1);
						coef01                       = p_mahjongGrid.getComboTimeCoef01OfTile(tile1);
						delegateOnUpdate             = isActive == true ? delegateComboOnUpdate : delegateComboOffUpdate;
						isEventOccured               = isActive == false && coef01 <= 0.0f;
						break;
						
					case MahjongGrid.BoardEvent.BOARD_EVENT_NEW_PARTIALLY_SELECTED:
						coef01                       = p_mahjongGrid.getPartiallySelectedTimeOfTile(tile1);
						isActive                     = p_mahjongGrid.isTilePartiallySelected(tile1);
						delegateOnUpdate             = isActive == true ? delegatePartiallySelectedOnUpdate : delegatePartiallySelectedOffUpdate;
						isEventOccured               = isActive == false && coef01 <= 0.0f;
						break;
					
					case MahjongGrid.BoardEvent.BOARD_EVENT_USER_DEFINED:
						// The custom delegate runs with a coefficient of 0 and never ends the
						// event, so the object stays active.
						delegateOnUpdate             = delegateCustom;
						break;
						
					case MahjongGrid.BoardEvent.BOARD_EVENT_NONE:
					// These events run no delegate and never deactivate.
					case MahjongGrid.BoardEvent.BOARD_EVENT_NEW_INVALID_ASSOCIATION:
					default:
						break;
					}
					
					// Call update delegate if it exists
					if (delegateOnUpdate != null)
					{
						// Null delegates are skipped, so each on or off phase can be left without
						// a handler.
						delegateOnUpdate.Invoke(coef01, material, parentBoard, this, childBoard, p_mahjongGrid);
					}
					
					// If event occured, deactivate the game object
					if (isEventOccured == true && this.isManageActiveToFalse == false)
					{
						this.gameObject.SetActive(false);
						updateMesh = true;
					}
				}
				else
				{
					// This should never occur
					Debug.LogError ("MahjongRenderingComponent: Error because tile1 should exist");
				}
			}
		}
		
		return updateMesh;
	}
	
	/********
	 */
	public void addInstanceWithoutUpdatingMesh(MahjongGrid p_mahjongGrid, int p_tileIndex, int p_instanceIndex, Vector3 p_translation,
			UpdateBoardRenderingComponentsUVs p_fillDiffuseBumpAndTangentsForWholeInstance)
	{
		// Instance n owns vertices n·V to n·V+V−1 and indices n·T to n·T+T−1; with 24 vertices and
		// 36 indices per template, instance 3 uses vertices 72–95 and indices 108–143.
		int countOfVerticesInAnObject = initVertices.Length;
		// Init the vertexes
		int vertexOffset = p_instanceIndex * countOfVerticesInAnObject;
		// Bump and tangents are allocated together, so the bump array alone tells whether both
		// exist.
		bool isBumpEnabled = bump != null;
		for (int i = 0, count = countOfVerticesInAnObject; i < count; i++)
		{
			int vertexIndex = vertexOffset + i;
			
			// Fill diffuse, bump and tangent
			if (p_fillDiffuseBumpAndTangentsForWholeInstance == null)
			{
				diffuse[vertexIndex] = initDiffuse[i];
				if (isBumpEnabled)
				{
					bump[vertexIndex] = initBump[i];
					tangents[vertexIndex] = initTangents[i];
				}
			}
			
			// Fill the rest
			vertices[vertexIndex] = (initVertices[i] + p_translation);
			normals[vertexIndex] = initNormals[i];
			colors[vertexIndex] = initColors[i];
		}
		
		// Update diffuse ?
		if (p_fillDiffuseBumpAndTangentsForWholeInstance != null)
		{
			p_fillDiffuseBumpAndTangentsForWholeInstance(p_mahjongGrid, p_tileIndex, vertexOffset, diffuse, bump, tangents);
		}
		
		// Init the triangles
		int countOfTrianglesInAnObject = initTriangles.Length;
		int triangleOffset = p_instanceIndex * countOfTrianglesInAnObject;
		for (int i = 0, count = countOfTrianglesInAnObject; i < count; i++)
		{
			int triangleIndex = triangleOffset + i;
			// Adding vertexOffset makes the template's indices point into this instance's own
			// vertex block; in the example above, template index 5 becomes 77.
			triangles[triangleIndex] = initTriangles[i] + vertexOffset;
		}
	}
	
	/********
	 */
	public void UpdateInstancePosition(int p_instanceIndex, Vector3 p_translation)
	{
		// Only positions change; push them with UpdateMesh.VERTICIES to see the move.
		int countOfVerticesInAnObject = initVertices.Length;
		// Init the vertexes
		int vertexOffset = p_instanceIndex * countOfVerticesInAnObject;
		for (int i = 0, count = countOfVerticesInAnObject; i < count; i++)
		{
			int vertexIndex = vertexOffset + i;
			
			// Fill the rest
			vertices[vertexIndex] = (initVertices[i] + p_translation);
		}
	}

	/********
	 */
	public void UpdateInstanceColor(int p_instanceIndex, Color32 p_color)
	{
		// Every vertex of the instance gets the same colour; push with UpdateMesh.COLORS32.
		int countOfVerticesInAnObject = initVertices.Length;
		// Init the vertexes
		int vertexOffset = p_instanceIndex * countOfVerticesInAnObject;
		for (int i = 0, count = countOfVerticesInAnObject; i < count; i++)
		{
			int vertexIndex = vertexOffset + i;

			// Fill the rest
			colors[vertexIndex] = p_color;
		}
	}

	/********
	 * Just verticies and diffuse. The method is intended to be used with boards that obviously not need
	 * neither the normals, bump or tanges.
	 */
	public void addInstanceWithoutUpdatingMeshJustVerticiesAndDiffusePlusAutoTriangle(int p_instanceIndex, Vector3[] p_vertices, Vector2[] p_diffuse)
	{
		int countOfVerticesInAnObject = initVertices.Length;
		// A mismatch is only logged; the loop still runs over the template count, so a shorter
		// p_vertices or p_diffuse throws.
		if (countOfVerticesInAnObject != p_vertices.Length)
			Debug.LogError ("addInstanceWithoutUpdatingMeshJustVerticiesAndDiffusePlusAutoTriangle: error in vertex count");
		
		// Init the vertexes
		int vertexOffset = p_instanceIndex * countOfVerticesInAnObject;
		for (int i = 0, count = countOfVerticesInAnObject; i < count; i++)
		{
			int vertexIndex = vertexOffset + i;
			vertices[vertexIndex] = p_vertices[i];
			diffuse[vertexIndex] = p_diffuse[i];
		}
		
		// Init the triangles
		int countOfTrianglesInAnObject = initTriangles.Length;
		int triangleOffset = p_instanceIndex * countOfTrianglesInAnObject;
		for (int i = 0, count = countOfTrianglesInAnObject; i < count; i++)
		{
			int triangleIndex = triangleOffset + i;
			triangles[triangleIndex] = initTriangles[i] + vertexOffset;
		}
	}
	
	/********
	 */
	public void restoreInstanceWithoutUpdatingMesh(int p_index)
	{
		// Init the vertexes
		int countOfVerticesInAnObject = initVertices.Length;
		// Vertices are left untouched, so a degenerated instance reappears where it was once its
		// template indices are written back.
		int vertexOffset = p_index * countOfVerticesInAnObject;
		
		// Init the triangles
		int countOfTrianglesInAnObject = initTriangles.Length;
		int triangleOffset = p_index * countOfTrianglesInAnObject;
		for (int i = 0, count = countOfTrianglesInAnObject; i < count; i++)
		{
			int triangleIndex = triangleOffset + i;
			triangles[triangleIndex] = initTriangles[i] + vertexOffset;
		}
	}
	
	/********
	 */
	public void degenerateInstanceWithoutUpdatingMesh(int p_index)
	{
		// Degenerate the triangles
		int countOfTrianglesInAnObject = initTriangles.Length;
		int triangleOffset = p_index * countOfTrianglesInAnObject;
		// Negative or past-the-end indices are logged and leave the arrays unchanged.
		if (p_index < 0 || (triangleOffset >= triangles.Length))
			Debug.LogError ("Index out of range to degenerate board component: " + p_index);
		else
		{
			// Every index becomes the first one's value, making all triangles zero-area so the
			// instance draws nothing while its vertices stay in place; if that value is 72, all 36
			// indices become 72.
			int degenerated_triangle = triangles[triangleOffset];
			for (int i = 0, count = countOfTrianglesInAnObject; i < count; i++)
			{
				int triangleIndex = triangleOffset + i;
				triangles[triangleIndex] = degenerated_triangle;
			}
		}
	}
	
	/********
	 */
	public bool IsInstanceDegenerated(int p_index)
	{
		// Starts true, so an out-of-range index also reports degenerated.
		bool result = true;
		// Try to verify if one of the triangle is not degenerated
		int countOfTrianglesInAnObject = initTriangles.Length;
		int triangleOffset = p_index * countOfTrianglesInAnObject;
		if (p_index < 0 || (triangleOffset >= triangles.Length))
			Debug.LogError ("Index out of range to degenerate board component: " + p_index);
		else
		{
			// Any index differing from the first proves at least one triangle still has area.
			int degenerated_triangle = triangles[triangleOffset];
			for (int i = 0, count = countOfTrianglesInAnObject; i < count; i++)
			{
				int triangleIndex = triangleOffset + i;
				if (triangles[triangleIndex] != degenerated_triangle)
				{
					result = false;
					break;
				}
			}
		}
		return result;
	}
	
	/***********************************************/
	/* Properties.
	 */
	
	// Set to true to process the component's events while its game object is inactive
	public bool isReadyToBeActivated
	{
		get;
		set;
	}
	
	// Set to true to prevent the component from deactivating its game object when its event ends
	public bool isManageActiveToFalse
	{
		get;
		set;
	}
	
	/// <summary>
	/// Both are set only by createGameObject.
	/// </summary>
	public Material material { get; private set; }
	public GameObject gameObject { get; private set; }
	
	// These tile 1 and tile 2 values that allow to determine whether something changed,
	// together with eventConcerned for instance.
	public int tile1
	{
		get;
		set;
	}
	
	public int tile2
	{
		get;
		set;
	}
	
	public MahjongGrid.BoardEvent eventConcerned
	{
		get;
		set;
	}
	
	/// <summary>
	/// Reset to 0 by resetState and read nowhere in this class.
	/// </summary>
	public float timeOfCreation
	{
		get;
		set;
	}
	
	/// <summary>
	/// Free per-component slots, zeroed by resetState along with userFloat2–7 and the user int
	/// arrays; this class never reads them.
	/// </summary>
	public float userFloat1
	{
		get;
		set;
	}
	
	public float userFloat2
	{
		get;
		set;
	}
	
	public float userFloat3
	{
		get;
		set;
	}
	
	public float userFloat4
	{
		get;
		set;
	}
	
	public float userFloat5
	{
		get;
		set;
	}
	
	public float userFloat6
	{
		get;
		set;
	}
	
	public float userFloat7
	{
		get;
		set;
	}
	
	/// <summary>
	/// Fixed at 10 entries; resetState clears exactly 10 of each.
	/// </summary>
	public int[] userIntArray1 = new int[10];
	public int[] userIntArray2 = new int[10];
	
	/***********************************************/
	/* General data members. */
	
	// Callbacks to update state of the component
	private delegateOnEvent delegateAdviceOnUpdate;
	private delegateOnEvent delegateAdviceOffUpdate;
	private delegateOnEvent delegateAssociatedOnUpdate;
	private delegateOnEvent delegateAssociatedOffUpdate;
	private delegateOnEvent delegateFullySelectedOnUpdate;
	private delegateOnEvent delegateFullySelectedOffUpdate;
	private delegateOnEvent delegatePartiallySelectedOnUpdate;
	private delegateOnEvent delegatePartiallySelectedOffUpdate;
	private delegateOnEvent delegateUndoOnUpdate;
	private delegateOnEvent delegateUndoOffUpdate;
	private delegateOnEvent delegateComboOnUpdate;
	private delegateOnEvent delegateComboOffUpdate;
	public delegateOnEvent delegateCustom;
	
	private MahjongRenderingComponent parentBoard;
	private MahjongRenderingComponent childBoard;
	
	// Init data members
	private Vector3[] initVertices;
	private Vector3[] initNormals;
	private Color32[] initColors;
	private Vector2[] initDiffuse;
	private Vector4[] initTangents;
	private Vector2[] initBump;
	private int[] initTriangles;
	
	// Members that can be modified during runtime
	public Vector3[] vertices;
	public Vector3[] normals;
	public Color32[] colors;
	public Vector2[] diffuse;
	public Vector4[] tangents;
	public Vector2[] bump;
	public int[] triangles;
	
	// The mesh of the components
	private Mesh mesh;
	
	/********
	 * p_isBumpEnabled: true to allocate bump and tangent data
	 */
	public void createGameObject(string p_name, Material p_material, GameObject p_parentObject, int p_countOfObjects,
			int p_countOfTrianglesInAnObject, int p_countOfVerticesInAnObject,
			bool p_isBumpEnabled,
			Vector3[] p_initVertices, Vector3[] p_initNormals, Color32[] p_initColors,
			Vector2[] p_initDiffuse, Vector4[] p_initTangents, Vector2[] p_initBump, int[] p_initTriangles,
			delegateOnEvent p_delegateAdviceOnUpdate, delegateOnEvent p_delegateAdviceOffUpdate,
			delegateOnEvent p_delegateAssociatedOnUpdate, delegateOnEvent p_delegateAssociatedOffUpdate,
			delegateOnEvent p_delegateFullySelectedOnUpdate, delegateOnEvent p_delegateFullySelectedOffUpdate,
			delegateOnEvent p_delegatePartiallySelectedOnUpdate, delegateOnEvent p_delegatePartiallySelectedOffUpdate,
			delegateOnEvent p_delegateUndoOnUpdate, delegateOnEvent p_delegateUndoOffUpdate,
			delegateOnEvent p_delegateComboOnUpdate, delegateOnEvent p_delegateComboOffUpdate
		)
	{
		// Create the mesh
		this.mesh = new Mesh();
		
		// Create the game object
		this.material = p_material;
		// The object is created with a renderer and mesh filter, then takes its layer and tag from
		// the parent.
		gameObject = new GameObject(p_name, typeof(MeshRenderer), typeof(MeshFilter));
		gameObject.transform.parent = p_parentObject.transform;
		// The filter gets this Mesh, so later updateMesh calls change what is drawn.
		gameObject.GetComponent<MeshFilter>().mesh = mesh;
		gameObject.GetComponent<Renderer>().material = material;
		gameObject.layer = p_parentObject.layer;
		gameObject.tag = p_parentObject.tag;
		
		// Update the mesh members
		this.delegateAdviceOnUpdate = p_delegateAdviceOnUpdate;
		this.delegateAdviceOffUpdate = p_delegateAdviceOffUpdate;
		this.delegateAssociatedOnUpdate = p_delegateAssociatedOnUpdate;
		this.delegateAssociatedOffUpdate = p_delegateAssociatedOffUpdate;
		this.delegateFullySelectedOnUpdate = p_delegateFullySelectedOnUpdate;
		this.delegateFullySelectedOffUpdate = p_delegateFullySelectedOffUpdate;
		this.delegatePartiallySelectedOnUpdate = p_delegatePartiallySelectedOnUpdate;
		this.delegatePartiallySelectedOffUpdate = p_delegatePartiallySelectedOffUpdate;
		this.delegateUndoOnUpdate = p_delegateUndoOnUpdate;
		this.delegateUndoOffUpdate = p_delegateUndoOffUpdate;
		this.delegateComboOnUpdate = p_delegateComboOnUpdate;
		this.delegateComboOffUpdate = p_delegateComboOffUpdate;
		
		this.initVertices = p_initVertices;
		this.initNormals = p_initNormals;
		this.initColors = p_initColors;
		this.initDiffuse = p_initDiffuse;
		this.initTangents = p_initTangents;
		this.initBump = p_initBump;
		this.initTriangles = p_initTriangles;
		
		// Check if all the array lengths correspond to our count
		if (p_countOfTrianglesInAnObject != p_initTriangles.Length / 3)
			Debug.LogError ("MahjongRenderingComponent.createGameObject: Given triangle count doesn't correspond to the triangle array length");
		
		if (p_countOfVerticesInAnObject != p_initVertices.Length)
			Debug.LogError ("MahjongRenderingComponent.createGameObject: Count of verticies doesn't correspond to the length of the vertex array");
		
		// Allocate the memory
		allocateMemory(p_countOfObjects, p_countOfTrianglesInAnObject, p_countOfVerticesInAnObject, p_isBumpEnabled);
		
		// Reset the state
		resetState();
	}
	
	/********
	 * p_isBumpEnabled: true to allocate bump and tangent data
	 * About memory allocation : https://developer.apple.com/library/ios/documentation/Performance/Conceptual/ManagingMemory/Articles/MemoryPoolsPractice.html
	 */
	private void allocateMemory(int p_countOfObjects, int p_countOfTrianglesInAnObject, int p_countOfVerticesInAnObject, bool p_isBumpEnabled)
	{
		// Existing arrays only trigger a warning; they are still replaced below.
		if (vertices != null || normals != null || diffuse != null || tangents != null || bump != null)
		{
			Debug.LogError ("MahjongRenderingComponent.allocateMemory: BoardRenderingComponent is going to fragment memory " +
				"because it is going to reallocate existing memory");
		}
		
		// With 144 instances of a 24-vertex, 12-triangle template this gives 3456 vertices and 12
		// × 3 × 144 = 5184 indices.
		int allVerticesCount = p_countOfVerticesInAnObject * p_countOfObjects;
		vertices = new Vector3[allVerticesCount];
		normals = new Vector3[allVerticesCount];
		colors = new Color32[allVerticesCount];
		diffuse = new Vector2[allVerticesCount];
		
		// When bump is disabled, tangents and bump stay as they were, normally null, and
		// addInstanceWithoutUpdatingMesh then skips them.
		if (p_isBumpEnabled)
		{
			tangents = new Vector4[allVerticesCount];
			bump = new Vector2[allVerticesCount];
		}
		
		triangles = new int[p_countOfTrianglesInAnObject * 3 * p_countOfObjects];
	}
}
