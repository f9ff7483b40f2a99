/*
 * Turns mouse and touch input into tile picks on the current MahjongGrid each frame and reports
 * the results as messages. Update runs ManageInputs only while the game camera is enabled.
 * ManageInputs first handles a key sequence and the debug keys, then calls UpdateMahjongState.
 * That method projects each tile's cached world centre to screen pixels to find the topmost tile
 * under the cursor, and passes its grid position and the click state to commandUpdateMahjongState.
 * Two flags set by dispatcher messages gate that call: inputs must be enabled and the game must
 * not be paused. Undo requests also arrive here as messages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MahjongInputManagementBehaviour
    : MonoBehaviour
    , IMessageObserver
{
	/// <summary>
	/// Optional; when set, Awake reads its MainToolbarController, whose closing stack size blocks
	/// tile input.
	/// </summary>
	public GameObject		mainToolBar;
    private MainToolbarController _mainToolBar;

	public Camera			gameCamera;
	
	/// <summary>
	/// Starts false, so no tile input is handled until a MessageEnableInputs arrives.
	/// </summary>
	private bool			isInputsEnabled;
	private bool			isPause;
	
	/// <summary>
	/// Pick cache: the tile found last time and the mouse position at that moment, used to skip the
	/// full scan when the cursor has barely moved.
	/// </summary>
	private int				lastCollidedTile;
	private float			lastMouseX;
	private float			lastMouseY;

	/// <summary>
	/// Dispatcher callback for the four message types registered in Awake; it only flips the input
	/// and pause flags or runs an undo.
	/// </summary>
	void IMessageObserver.OnMessage( IMessage p_msg )
	{
		Type m_type = p_msg.GetType();

		if( m_type == typeof( MessageDisableInputs ) )
		{
			isInputsEnabled = false;
		}
		else if( m_type == typeof( MessageEnableInputs ) )
		{
			isInputsEnabled = true;
		}
		else if( m_type == typeof( MessageMahjongAskForUndo ) )
        {
            MahjongManager l_manager = MahjongManager.Instance;
            MahjongGrid l_mahjongGrid = l_manager.mahjongGrid;

            // The penalty is posted before the undo is tried, so it applies even when no step is
            // undone. Integer division rounds toward zero, e.g. a score of 7 posts -3, and
            // AddToScore clamps the result at zero.
            MessageDispatcher.Instance.postMessage(MessageMahjongAddScore.Create(-l_manager.GetCurrentScore() / 2));

            // commandUnveilOneStepBackInHistory reports whether a step was undone; only then are
            // the two restored tiles announced.
            if (l_mahjongGrid != null
				 && l_mahjongGrid.commandUnveilOneStepBackInHistory() )
			{
				MessageDispatcher.Instance.postMessage( MessageMahjongEventNewUndo.Create( l_mahjongGrid.resultLastUndoTile1
																						 , l_mahjongGrid.resultLastUndoTile2 ) );
			}
		} else if ( m_type == typeof( MessageMahjongGamePause ) ) 
		{
			MessageMahjongGamePause l_casted_msg = (MessageMahjongGamePause) p_msg;

			if ( l_casted_msg.isActivatePause )
			{
				isPause = true;
			}
			else {
				isPause = false;   
			}
		}
	}

	// Use this for initialization
	public void Awake()
	{
        if(mainToolBar != null)
        {
            _mainToolBar = mainToolBar.GetComponent<MainToolbarController>();
        }
        // Registration is per message type, and OnMessage compares the exact runtime type, so
        // subclasses of these messages are not matched.
        MessageDispatcher.Instance.attachObserver( this, typeof( MessageDisableInputs ) );
		MessageDispatcher.Instance.attachObserver( this, typeof( MessageEnableInputs ) );
		MessageDispatcher.Instance.attachObserver( this, typeof( MessageMahjongAskForUndo ) );
		MessageDispatcher.Instance.attachObserver( this, typeof( MessageMahjongGamePause ) );
	}

	public void Start ()
	{
	}
	
	// Update is called once per frame
	public void Update ()
    {
		// Without an enabled camera there is nothing to project the cursor through, so all input
		// handling is skipped.
		if( gameCamera != null
			 && gameCamera.enabled == true )
		{
			ManageInputs();
		}
    }


	/// <summary>
	/// Progress through the key sequence checked at the top of ManageInputs; it only grows and is
	/// never reset.
	/// </summary>
	private int	_codePos = 0;


	public void ManageInputs()
    {
		MahjongManager	l_manager 		= MahjongManager.Instance;
		MahjongGrid		l_mahjongGrid 	= l_manager.mahjongGrid;
		MessageDispatcher l_dispatcher = MessageDispatcher.Instance;

		// The checks run in order within one frame and use GetKey (held, not newly pressed), so
		// held keys can advance several steps in a single frame. Once _codePos reaches 6, holding
		// U turns on UserPreferences hack mode.
		if( _codePos == 0 && Input.GetKey( KeyCode.P ) ) {
			++_codePos;
		}
		if( _codePos == 1 && Input.GetKey( KeyCode.O ) ) {
			++_codePos;
		}
		if( _codePos == 2 && Input.GetKey( KeyCode.C ) ) {
			++_codePos;
		}
		if( _codePos == 3 && Input.GetKey( KeyCode.P ) ) {
			++_codePos;
		}
		if( _codePos == 4 && Input.GetKey( KeyCode.O ) ) {
			++_codePos;
		}
		if( _codePos == 5 && Input.GetKey( KeyCode.C ) ) {
			++_codePos;
		}
		if( _codePos == 6 && Input.GetKey( KeyCode.U ) ) {
			UserPreferences.SetHackMode( true );
		}

		if ( UserPreferences.IsHackMode() )
		{
			// Shuffle
			if( Input.GetKey( KeyCode.F1 ) )
			{
				// The debug keys use GetKey, so each one fires on every frame it is held. F1
				// regenerates the layout with the current seed and refreshes the tile UVs and
				// shadows.
				MessageDispatcher.Instance.postMessage( MessageMahjongGameIsBeingShuffled.Create() );
				l_mahjongGrid.commandGenerateNewGame( true, l_mahjongGrid.getSeed() );
				l_dispatcher.postMessage( MessageMahjongUpdateTilesUV.Create() );
				l_dispatcher.postMessage( MessageComputeNewGameShadows.Create() );
			}
			// Remove
			if( Input.GetKey( KeyCode.F2 ) )
			{
				// F2 pairs advised tiles one after another until four tiles remain or no advice is
				// left. Each pair is announced as a normal association, so
				// MahjongManagementBehaviour scores it and runs its end checks.
				while (l_mahjongGrid.commandGetCountOfRestingTiles() > 4 && l_mahjongGrid.commandServerAssociateNextMahjongAdvice())
				{
					int tile1 = l_mahjongGrid.resultLastAdviceTile1;
					int tile2 = l_mahjongGrid.resultLastAdviceTile2;

					MessageDispatcher.Instance.postMessage(MessageMahjongEventNewAssociation.Create(tile1, tile2));
				}
			}
			// Win
			if( Input.GetKey( KeyCode.F3 ) )
			{
				// F3 declares the game won without changing the grid.
				l_dispatcher.postMessage( MessageMahjongGameIsWon.Create() );
			}
		}
		
		// Runs every frame, whether or not hack mode is on.
		UpdateMahjongState();
    }


	/// <summary>
	/// Returns, through p_mx and p_my, the grid column and row of the unassociated tile under the
	/// mouse, or 0,0 when no tile is hit. lastCollidedTile and the last mouse position are updated
	/// only by the full scan.
	/// </summary>
	private void FindMatrixPositionOfTopMostTileUnderCursor( MahjongGrid p_mahjongGrid, ref int p_mx, ref int p_my )
	{
		Vector3				l_tilePos;

		// Find position of mouse in viewport.
		int					l_halfScreenDeltaX	= ( Screen.width  ) / 2;
		int					l_halfScreenDeltaY	= ( Screen.height ) / 2;

		// Projection and view take a world point to clip space. The viewport matrix built below
		// maps x and y from [-1,1] to pixels, e.g. with width 800, x=-1 gives 0 and x=1 gives 800.
		// This matches Input.mousePosition, which has its origin at the bottom left.
		Matrix4x4			l_projMatrix		= gameCamera.projectionMatrix;
		Matrix4x4			l_viewMatrix		= gameCamera.worldToCameraMatrix;
		Matrix4x4			l_viewportTrfMatrix	= Matrix4x4.identity;

		l_viewportTrfMatrix.m00 = l_halfScreenDeltaX; 
		l_viewportTrfMatrix.m11 = l_halfScreenDeltaY;
		l_viewportTrfMatrix.m03 = l_halfScreenDeltaX;
		l_viewportTrfMatrix.m13 = l_halfScreenDeltaY;
		
		// Applied right to left: view, then projection, then viewport. MultiplyPoint divides by w,
		// so its results are screen pixels.
		Matrix4x4			l_worldToViewportMatrix = l_viewportTrfMatrix * ( l_projMatrix * l_viewMatrix );

		Vector3				l_mousePos				= Input.mousePosition;

		float				l_mouseX				= l_mousePos.x;
		float				l_mouseY				= l_mousePos.y;

		int					l_mx					= 0;
		int					l_my					= 0;

		// xInc and yInc are half a tile's width and height (55 and -75). A tile therefore spans
		// two grid steps in each direction, and ±xInc and ±yInc reach its edges.
		float				l_xInc					= MahjongManager.Instance.xInc;
		float				l_yInc					= MahjongManager.Instance.yInc;
		// Zero, so both corners are taken at the tile's own depth.
		float				l_zInc					= 0.0f;

		// Tile centres, indexed like the grid's tiles, rebuilt whenever MahjongManager.mahjongGrid
		// is assigned.
		List< Vector3 >		l_cache					= MahjongManager.Instance.tilesWorldCenterCache;

	
		// Projects the tile's top-left world corner (x-55, y+75) and bottom-right corner (x+55,
		// y-75) and tests the mouse against the rectangle between them. On a hit it writes the
		// tile's grid coordinates into the captured l_mx and l_my by inverting the centre formula,
		// e.g. x = xStart + 55*4 gives column 4.
		System.Func< int, bool > isTileUnderMouse = (index) => {
			bool result = false;
			
			l_tilePos = l_cache[ index ];
			
			float l_x = l_tilePos.x;
			float l_y = l_tilePos.y;
			float l_z = l_tilePos.z;
			
			Vector3 l_point1 = l_worldToViewportMatrix.MultiplyPoint(new Vector3(l_x - l_xInc, l_y - l_yInc, l_z - l_zInc));
			
			float l_x1 = l_point1.x;
			float l_y1 = l_point1.y;
			
			// Screen y grows upward, so the top-left corner must lie left of and above the mouse.
			if (l_x1 <= l_mouseX && l_y1 >= l_mouseY)
			{
				Vector3 l_point2 = l_worldToViewportMatrix.MultiplyPoint(new Vector3(l_x + l_xInc, l_y + l_yInc, l_z - l_zInc));
				
				float l_x2 = l_point2.x;
				float l_y2 = l_point2.y;
				
				if (l_x2 >= l_mouseX && l_y2 <= l_mouseY)
				{
					result = true;
					
					l_mx = (int)((l_x - MahjongManager.Instance.xStart) / l_xInc);
					l_my = (int)((l_y - MahjongManager.Instance.yStart) / l_yInc);
				}
			}
			
			return result;
		};

		bool found = false;

		// Fast path: the cached tile is reused if the mouse moved less than 3 pixels on both axes
		// and that tile is still in range, unassociated and under the cursor. The lambda has
		// already set its coordinates.
		if( Math.Abs( lastMouseX - l_mouseX ) < 3.0f
		 && Math.Abs( lastMouseY - l_mouseY ) < 3.0f
		 && lastCollidedTile >= 0
		 && lastCollidedTile < p_mahjongGrid.getCountOfTiles()
		 && !p_mahjongGrid.isTileAssociated( lastCollidedTile ) 
		 && isTileUnderMouse( lastCollidedTile ) ) 
		{
			found = true;
		}
		
		if( false == found
		 	 && p_mahjongGrid != null )
		{
			// Scans from the last tile index down and keeps the first unassociated hit as the
			// topmost tile, which relies on the grid's tile order.
			for( int j = p_mahjongGrid.getCountOfTiles() - 1 ; j >= 0 ; --j )
			{
				bool l_isTileAssociated = p_mahjongGrid.isTileAssociated( j );
				
				if( l_isTileAssociated == false
					 && isTileUnderMouse( j ) )
				{
					lastCollidedTile	= j;
					lastMouseX		= l_mouseX;
					lastMouseY		= l_mouseY;

					break;	
				}
			}
		}

		// When no tile was hit, these stay 0,0.
		p_mx = l_mx;
		p_my = l_my;
	}


	
	/// <summary>
	/// Each frame, gathers the click state and the picked tile, forwards them to the grid's update,
	/// and turns the returned bit flags into messages and sound effects.
	/// </summary>
	private void UpdateMahjongState()
	{
		MahjongManager	l_manager 		= MahjongManager.Instance;
		MessageDispatcher l_dispatcher = MessageDispatcher.Instance;
		MahjongGrid		l_mahjongGrid	= l_manager.mahjongGrid;
		
		if( l_mahjongGrid != null )
		{
			int		l_mx			= 0;
			int		l_my			= 0;
			
			bool	l_isMouseClick;
			bool	l_isTouchClick;
			
			float	l_dt 			= Time.deltaTime;
			
			l_isMouseClick			= Input.GetMouseButtonDown( 0 );
			// A touch counts only on the frame its first finger goes down.
			l_isTouchClick			= Input.touchCount > 0 && Input.GetTouch( 0 ).phase == TouchPhase.Began;
			
			this.FindMatrixPositionOfTopMostTileUnderCursor( l_mahjongGrid, ref l_mx, ref l_my );
			
			// Checked before the input gate, so a shadow recompute is still requested while inputs
			// are disabled or the game is paused.
			if( l_mahjongGrid.popShadowModelHasBeenUpdated() )
			{
				MessageDispatcher.Instance.postMessage( MessageComputeNewGameShadows.Create() );
			}

            // While the toolbar's closing stack is non-empty, the grid sees the cursor at 0,0 and
            // no click, so tiles cannot be picked.
            if(_mainToolBar.GetClosingStackSize() != 0)
            {
                l_mx = 0;
                l_my = 0;
                l_isMouseClick = false;
                l_isTouchClick = false;
            }

            // Both flags are changed only by messages: MessageEnableInputs, MessageDisableInputs
            // and MessageMahjongGamePause.
            if (isInputsEnabled && isPause == false )
            {
                // The result is a set of bit flags read below: 4 means a pair was associated, 2 a
                // tile fully selected, 1 partially selected, 8 an invalid pair, 16 a failed
                // selection.
                int l_updateResult = l_mahjongGrid.commandUpdateMahjongState(	l_dt,
                                                                                l_isMouseClick || l_isTouchClick,
                                                                                l_mx,
                                                                                l_my,
                                                                                MahjongManager.MAHJONG_UPDATE_FULLY_SELECTED_TIME_OFF,
                                                                                100000.0f,
                                                                                MahjongManager.MAHJONG_UPDATE_PARTIALLY_SELECTED_TIME_OFF,
                                                                                100000.0f,
                                                                                0.5f,
                                                                                0.6f,
                                                                                0.4f,
                                                                                0.4f,
                                                                                true );

                // Of bits 4, 2 and 1, only the highest one set is reported, e.g. a result of 6
                // posts the association and its sound but no selection message. Bits 8 and 16 are
                // checked independently afterwards.
                if ((l_updateResult & 4) != 0)
                {
                    l_dispatcher.postMessage(MessageMahjongEventNewAssociation.Create(	l_mahjongGrid.getResultTile1(),
                                                                                        l_mahjongGrid.getResultTile2()	));
                    l_dispatcher.postMessage(MessagePlayAudioFx.Create(ThemeManager.Instance.GetThemeFx(ThemeStructure.GAMEEVENT_FX_TILES_ASSOCIATION),
                                                                    MessagePlayAudioFx.TYPE.TILE_ASSOCIATION_FX));
                }
                else if ((l_updateResult & 2) != 0)
                {
                    l_dispatcher.postMessage(MessageMahjongEventNewTileFullySelected.Create(l_mahjongGrid.getResultTile1()));
                    l_dispatcher.postMessage(MessagePlayAudioFx.Create(ThemeManager.Instance.GetThemeFx(ThemeStructure.GAMEEVENT_FX_TILE_MOUSE_OVER),
                                                                    MessagePlayAudioFx.TYPE.MOUSE_OVER_TILE_FX));
                }
                else if ((l_updateResult & 1) != 0)
                {
                    l_dispatcher.postMessage(MessageMahjongEventNewTilePartiallySelected.Create(l_mahjongGrid.getResultTile1()));
                    l_dispatcher.postMessage(MessagePlayAudioFx.Create(ThemeManager.Instance.GetThemeFx(ThemeStructure.GAMEEVENT_FX_TILE_MOUSE_OVER),
                                                                    MessagePlayAudioFx.TYPE.MOUSE_OVER_TILE_FX));
                }

                if ((l_updateResult & 8) != 0)
                {
                    l_dispatcher.postMessage(MessageMahjongEventNewInvalidAssociation.Create(l_mahjongGrid.getResultTile1(),
                                                                                                l_mahjongGrid.getResultTile2()));
                }

                if ((l_updateResult & 16) != 0)
                {
                    l_dispatcher.postMessage(MessageMahjongEventFailedToSelect.Create(l_mahjongGrid.getResultTile1()));
                }
            }
		}
	}
}
