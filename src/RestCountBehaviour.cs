/*
 * Shows a fading rest count over a tile when it becomes partially selected. It uses a pool of ten
 * MahjongRenderingComponent boards that all share one static quad. Initialization creates the pool
 * hidden and textures it from the theme. A partial-selection message claims a free board, places
 * it at the tile and flags it ready, and Update advances every board each frame with the grid. The
 * two static delegates fade the count in, fill its UVs from the tile's rest count when it first
 * shows, and fade it out and hide it once the tile is associated.
 */
using UnityEngine;

public class RestCountBehaviour : MonoBehaviour, IRendering, IMessageObserver
{
#region internal members
	
	// live
	const float START_SHOWING 				= 1.0f;
	const float FADE_DURATION 				= 0.4f;
	
	// unity ui
	public const float U_INC 				= 0.107421875f;
	/// <summary>
	/// Size of one count cell in the tile atlas; each count quad spans U_INC by V_INC from its
	/// corner (u, v).
	/// </summary>
	public const float V_INC 				= 0.14648438f;
	/// <summary>
	/// Corners of the two count cells: U4 is used when exactly four tiles rest, U2 otherwise. V2
	/// and V4 are equal, so only the column differs.
	/// </summary>
	const float U2 							= 0.64453125f;
	const float U4 							= 0.859375f;
	const float V2 							= 0.12109375f;
	const float V4 							= 0.12109375f;
	
	// objects
	MahjongRenderingComponent[] dynamicBoards;
	/// <summary>
	/// Makes any later OnInitializeObjects only hide the pool instead of building it again.
	/// </summary>
	bool isInitialized 						= false;
	/// <summary>
	/// One quad shared by all boards, filled once by FillStaticArrays before the boards are created
	/// from it.
	/// </summary>
	Vector3[] arrayVerticesRestCountsStatic = new Vector3[4];
	Vector3[] arrayNormalsRestCountsStatic 	= new Vector3[4];
	Color32[] arrayColorsRestCountsStatic 	= new Color32[4];
	int[] arrayTrianglesRestCountsStatic 	= new int[6];
	
#endregion

#region constructor and message reception

    void IMessageObserver.OnMessage(IMessage p_msg)
	{
		System.Type theClassType = p_msg.GetType();
		
		if (theClassType == typeof(MessageMahjongEventNewTilePartiallySelected))
		{
			MessageMahjongEventNewTilePartiallySelected castMsg = p_msg as MessageMahjongEventNewTilePartiallySelected;
			this.OnNewTilePartiallySelected(castMsg.tile);
		}
		else if (theClassType == typeof(MessageInitializeGameComponents))
		{
			this.OnInitializeObjects();
		}
		else if (theClassType == typeof(MessageUpdateObjectsUsingTheme))
		{
			this.OnAssignThemeToObjects();
		}
		else if (theClassType == typeof(MessageDestroyGameObjects))
		{
			this.OnDestroyObjects();
		}
	}

#endregion

#region MonoBehaviour
	
	private void Awake()
	{
		MessageDispatcher.Instance.attachObserver(this, typeof(MessageInitializeGameComponents));
		MessageDispatcher.Instance.attachObserver(this, typeof(MessageUpdateObjectsUsingTheme));
		MessageDispatcher.Instance.attachObserver(this, typeof(MessageMahjongEventNewTilePartiallySelected));
	}
	
	private void Start()
	{
	}
	
	private void Update()
	{
		// Null until OnInitializeObjects runs, so no board is advanced before then. The fixed
		// bound of 10 must match the pool size created there.
		if (dynamicBoards != null)
		{
			MahjongManager theMahjongManager = MahjongManager.Instance;
			for (int n=0 ; n<10 ; n++)
			{
				dynamicBoards[n].updateCurrentState(theMahjongManager.mahjongGrid);
			}
		}
	}

#endregion

#region interface IRendering
	
	public void OnInitializeObjects()
	{
		// The first call builds the pool; any later call only hides every board, so no count stays
		// visible.
		if (isInitialized == false)
		{
			dynamicBoards = new MahjongRenderingComponent[10];
			for (int n=0 ; n<10 ; n++)
			{
				dynamicBoards[n] = new MahjongRenderingComponent(null, null);
			}
			
			
			// static lists
			FillStaticArrays();
			
			// dynamic entries
			for (int n=0 ; n<10 ; n++)
			{
				// Each board gets its own material, so its alpha fades independently of the other
				// counts.
				Material dynamicMaterial = new Material(Shader.Find("Mahjong-SingleUV-Bumped"));
				dynamicMaterial.SetColor("_Color", Color.white);
				// Unity draws lower queues first, so the counts come after anything queued below
				// 3028, including the shadows at 3012.
				dynamicMaterial.renderQueue = 3000+28;	// after mask, which should render before the scort
				
				// The two delegates passed near the end drive the fade in and the fade out; the
				// other callbacks are left null.
				dynamicBoards[n].createGameObject(	"dynamic rest count",
													dynamicMaterial,
													this.gameObject,
													2,
													2,
													4,
													true,
													arrayVerticesRestCountsStatic,
													arrayNormalsRestCountsStatic,
													arrayColorsRestCountsStatic,
													null,
													null,
													null,
													arrayTrianglesRestCountsStatic,
													null,
													null,
													null,
													null,
													null,
													null,
													delegatePartiallySelectedOnUpdate,
													delegatePartiallySelectedOffUpdate,
													null,
													null,
													null,
													null);
				
				// A board is free when it is neither active nor flagged isReadyToBeActivated, so
				// every board starts free.
				dynamicBoards[n].gameObject.SetActive(false);
			}
		}
		else
		{
			for (int n=0 ; n<10 ; n++)
			{
				dynamicBoards[n].gameObject.SetActive(false);
			}
		}
		
		// Theme textures are reapplied on every call, including the repeat calls that only hide
		// boards.
		this.OnAssignThemeToObjects();
		
		isInitialized = true;
	}
	
    /// <summary>
    /// Gives every board the theme's tile diffuse and bump textures, so the count cells come from
    /// the tile atlas. The pool must already exist, because dynamicBoards is indexed here without a
    /// null check.
    /// </summary>
    public void OnAssignThemeToObjects()
    {
		Texture diffuse = ThemeManager.Instance.GetThemeTexture(ThemeStructure.TILES_DIFFUSE);
		Texture bump = ThemeManager.Instance.GetThemeTexture(ThemeStructure.TILES_BUMP);
		
    	for (int n=0 ; n<10 ; n++)
		{
			dynamicBoards[n].material.SetTexture("_MainTex", diffuse);
			dynamicBoards[n].material.SetTexture("_BumpMap", bump);
		}
    }
	
	private void OnNewTilePartiallySelected(int p_tile)
	{
		MahjongManager theMahjongManager = MahjongManager.Instance;
		MahjongGrid grid = theMahjongManager.mahjongGrid;
		
		MahjongRenderingComponent newBoard = null;
		
		// skip if a rest count is already pending or shown for this tile
		bool isRestCountPendingOrShown = false;
		// A board is busy for a tile while it waits to be activated or is visible, so a repeated
		// message for the same tile adds no second count.
		for (int n=0 ; n<10 ; n++)
		{
			MahjongRenderingComponent board = dynamicBoards[n];
			if (board.tile1 == p_tile)
			{
				if (board.isReadyToBeActivated == true ||
					board.gameObject.activeSelf == true)
				{
					isRestCountPendingOrShown = true;
					break;
				}
			}
		}
		if (isRestCountPendingOrShown == false)
		{
			// The first board that is neither pending nor visible is reused. With all ten busy,
			// the event is logged and dropped.
			for (int n=0 ; n<10 ; n++)
			{
				MahjongRenderingComponent board = dynamicBoards[n];
				if (board.isReadyToBeActivated == false &&
					board.gameObject.activeSelf == false)
				{
					newBoard = board;
					break;
				}
			}
			
			if (newBoard == null)
			{
				Debug.Log("No room into rest counts dynamic containers");
				return;
			}
			
			// configure
			newBoard.resetState();
			// tile1 is what the delegates read for the rest count and for the association test.
			newBoard.tile1 = p_tile;
			newBoard.tile2 = p_tile;
			newBoard.timeOfCreation = MahjongManager.Instance.GetCurrentTime();
			newBoard.eventConcerned = MahjongGrid.BoardEvent.BOARD_EVENT_NEW_PARTIALLY_SELECTED;
			
			float l_xInc 		= MahjongManager.Instance.xInc;
			float l_yInc 		= MahjongManager.Instance.yInc;
			float l_zInc 		= MahjongManager.Instance.zInc;
			float l_xStart 		= MahjongManager.Instance.xStart;
			float l_yStart 		= MahjongManager.Instance.yStart;
			float l_zStart 		= MahjongManager.Instance.zStart;
			// Tile position is start plus step times grid coordinate; for example, xStart 0, xInc
			// 2 and tile x 3 give 6.
			float newXTranslation 	= l_xStart + l_xInc*grid.getXOfTileAt(p_tile);
			float newYTranslation 	= l_yStart + l_yInc*grid.getYOfTileAt(p_tile);
			float newZTranslation 	= l_zStart + l_zInc*grid.getZOfTileAt(p_tile);
			
			// dummy is passed as the UV callback so no UVs are written now; the on-update delegate
			// fills them when the count first shows.
			newBoard.addInstanceWithoutUpdatingMesh(grid,
													p_tile,
													0,
													new Vector3(newXTranslation,
																newYTranslation,
																newZTranslation),
													dummy);
			
			// update the elements
			newBoard.updateMesh(MahjongRenderingComponent.UpdateMesh.FULL);
			
			// store start coords
			newBoard.userFloat1 = newXTranslation;
			newBoard.userFloat2 = newYTranslation;
			newBoard.userFloat3 = newZTranslation;
			
			// The board stays hidden but flagged ready; delegatePartiallySelectedOnUpdate
			// activates it once p_coef passes START_SHOWING.
			newBoard.gameObject.SetActive(false);
			newBoard.isReadyToBeActivated = true;
			newBoard.isManageActiveToFalse = true;
		}
	}
	
    public void OnDestroyObjects()
    {
		// dynamics
		if (dynamicBoards != null)
		{
			for (int n=0, length=dynamicBoards.Length ; n<length ; n++)
			{
				// Each board's resources are released, while the pool array itself is kept.
				dynamicBoards[n].freeMemory();
			}
		}
    }
    
	private void FillStaticArrays()
	{
		// normals
		for (int quad=0 ; quad<4 ; quad++)
		{
			// All four normals face -z.
			arrayNormalsRestCountsStatic[quad].Set(0f, 0f, -1.0f);
		}
		
		// colors
		Color32 theoreticalColor32 = new Color32(255, 255, 255, 255);
		for (int quad=0 ; quad<4 ; quad++)
		{
			arrayColorsRestCountsStatic[quad] = theoreticalColor32;
		}
		
		// vertices
		float xHalfDistance = MahjongManager.Instance.xInc*0.6f;
		float yHalfDistance = MahjongManager.Instance.yInc*0.6f;
		arrayVerticesRestCountsStatic[0].Set(-xHalfDistance, +yHalfDistance, MahjongManager.Z_OFFSET_RESTCOUNTS);
		arrayVerticesRestCountsStatic[1].Set(+xHalfDistance, +yHalfDistance, MahjongManager.Z_OFFSET_RESTCOUNTS);
		arrayVerticesRestCountsStatic[2].Set(-xHalfDistance, -yHalfDistance, MahjongManager.Z_OFFSET_RESTCOUNTS);
		arrayVerticesRestCountsStatic[3].Set(+xHalfDistance, -yHalfDistance, MahjongManager.Z_OFFSET_RESTCOUNTS);
		
		// vertices connecting
		arrayTrianglesRestCountsStatic[0] 		= 0;
		arrayTrianglesRestCountsStatic[1] 		= 2;
		arrayTrianglesRestCountsStatic[2] 		= 1;
		arrayTrianglesRestCountsStatic[3] 		= 1;
		arrayTrianglesRestCountsStatic[4] 		= 2;
		arrayTrianglesRestCountsStatic[5] 		= 3;
	}
	
	/// <summary>
	/// Until p_coef passes START_SHOWING, the alpha is left unset and the board stays inactive.
	/// Past it, alpha ramps up; for example, p_coef 1.2 gives (1.2-1.0)/0.4 = 0.5, and 1.6 is
	/// capped at 1.
	/// </summary>
	static private void delegatePartiallySelectedOnUpdate(	float p_coef,
															Material p_material,
															MahjongRenderingComponent p_parentBoard,
															MahjongRenderingComponent p_currentBoard,
															MahjongRenderingComponent p_child,
															MahjongGrid p_mahjongGrid)
	{
		float fadeCoef = 0f;
		
		// avoid to be displayed at start
		if (p_coef > START_SHOWING)
		{
			fadeCoef = Mathf.Min(1.0f, (p_coef-START_SHOWING)/FADE_DURATION);
			p_material.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, fadeCoef));
			
			// The first pass above START_SHOWING for a pending board fills its UVs, rebuilds the
			// mesh and activates it with alpha 0. Clearing the flag afterwards makes this run only
			// once.
			if (p_currentBoard.isReadyToBeActivated == true)
			{
				// update the drawn data (was not done because of dummy update)
				updateBoardRenderingComponentsUVs(	p_mahjongGrid,
													p_currentBoard.tile1,
													0,
													p_currentBoard.diffuse,
													p_currentBoard.bump,
													p_currentBoard.tangents);
				
				// update the elements
				p_currentBoard.updateMesh(MahjongRenderingComponent.UpdateMesh.FULL);
				
				p_currentBoard.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
				p_currentBoard.gameObject.SetActive(true);
				
				p_currentBoard.isReadyToBeActivated = false;
			}
		}
		
		// While the tile is not yet associated, the last p_coef and alpha are kept in userFloat4
		// and userFloat5, and the fade out starts from them.
		if (p_mahjongGrid.isTileAssociated(p_currentBoard.tile1) == false)
		{
			p_currentBoard.userFloat4 = p_coef;
			p_currentBoard.userFloat5 = fadeCoef;
		}
		else
		{
			// if tile is associated, start the disparition
			delegatePartiallySelectedOffUpdate(	p_coef,
												p_material,
												p_parentBoard,
												p_currentBoard,
												null,
												p_mahjongGrid);
		}
	}
	
	/// <summary>
	/// Fades alpha down from userFloat5 as evolution = |p_coef - 0.5| / 0.4 grows; for example,
	/// p_coef 0.7 with userFloat5 1 gives evolution 0.5 and alpha 0.5. When called from the
	/// on-update delegate with p_coef above 1.0, evolution exceeds 1.25, so the board hides in that
	/// same call.
	/// </summary>
	static private void delegatePartiallySelectedOffUpdate(	float p_coef,
															Material p_material,
															MahjongRenderingComponent p_parentBoard,
															MahjongRenderingComponent p_currentBoard,
															MahjongRenderingComponent p_child,
															MahjongGrid p_mahjongGrid)
	{
		float evolution = Mathf.Abs(p_coef-0.5f)/FADE_DURATION;
		
		float fadeCoef = Mathf.Min(1.0f, Mathf.Max(0f, p_currentBoard.userFloat5*(1.0f-evolution)));
		p_material.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, fadeCoef));
		
		// A board whose userFloat4 is below 1 never got past the hidden start, so it is hidden at
		// once. Otherwise it is hidden when evolution reaches 1, its alpha having faded to 0.
		if (p_currentBoard.userFloat4 < START_SHOWING ||
			evolution >= 1.0f)
		{
			// With both flags false, OnNewTilePartiallySelected may claim this board again.
			p_currentBoard.isReadyToBeActivated = false;
			p_currentBoard.gameObject.SetActive(false);
			
			p_currentBoard.userFloat4 = 0f;
			p_currentBoard.userFloat5 = 0f;
		}
	}
	
	static private void updateBoardRenderingComponentsUVs(	MahjongGrid p_mahjongGrid,
															int	p_tileIndex,
															int p_instanceIndex,
															Vector2[] p_diffuse,
															Vector2[] p_bump,
															Vector4[] p_tangent)
	{
		// A rest count of exactly 4 selects the U4 cell; any other count, including 0, selects the
		// U2 cell.
		int restCount = p_mahjongGrid.commandGetCountOfRestingTiles(p_tileIndex);
		float u = restCount == 4 ? U4 : U2;
		float v = restCount == 4 ? V4 : V2;
		
		// Writes four consecutive entries from p_instanceIndex, one per quad vertex in order, at
		// the corners of a U_INC by V_INC cell. The bump map gets the same UVs and every tangent
		// is +x.
		p_diffuse[p_instanceIndex].Set(u, v); 								p_bump[p_instanceIndex].Set(u, v);								p_tangent[p_instanceIndex++].Set(1.0f, 0.0f, 0.0f, 0.0f);
		p_diffuse[p_instanceIndex].Set(u+U_INC, v); 						p_bump[p_instanceIndex].Set(u+U_INC, v);						p_tangent[p_instanceIndex++].Set(1.0f, 0.0f, 0.0f, 0.0f);
		p_diffuse[p_instanceIndex].Set(u, v+V_INC); 						p_bump[p_instanceIndex].Set(u, v+V_INC);						p_tangent[p_instanceIndex++].Set(1.0f, 0.0f, 0.0f, 0.0f);
		p_diffuse[p_instanceIndex].Set(u+U_INC, v+V_INC); 					p_bump[p_instanceIndex].Set(u+U_INC, v+V_INC);					p_tangent[p_instanceIndex++].Set(1.0f, 0.0f, 0.0f, 0.0f);
	}
	
	/// <summary>
	/// Leaves all arrays untouched, so addInstanceWithoutUpdatingMesh writes no UVs until the count
	/// is shown.
	/// </summary>
	static private void dummy(	MahjongGrid p_mahjongGrid,
								int	p_tileIndex,
								int p_instanceIndex,
								Vector2[] p_diffuse,
								Vector2[] p_bump,
								Vector4[] p_tangent)
	{
	}

#endregion
}
