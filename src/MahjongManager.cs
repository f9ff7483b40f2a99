/*
 * Process-wide singleton that holds the loaded layout, the current grid, the score and the game
 * clock, plus world geometry derived from the grid. Assigning mahjongGrid recomputes the grid
 * steps, the origin and each tile's world centre, which input picking reads. The clock keeps
 * elapsed play time across pauses using Time.time, and the score never drops below zero.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class MahjongManager {
	public const	int			COUNT_OF_DYNAMIC_COMPONENTS						= 10;
	
	/// <summary>
	/// Tile size in world units; half the width and half the height become the grid steps xInc and
	/// yInc.
	/// </summary>
	public const 	float		TILE_WIDTH										= 110.0f;
	public const 	float		TILE_HEIGHT										= 150.0f;
	public const 	float		TILE_DEPTH										= 40.0f;

	public const	float		Z_OFFSET_TILES									= 0.0f;
	public const	float		Z_OFFSET_SYMBOLS								= -1.0f;
	public const	float		Z_OFFSET_XY_SHADOWS								= 2.0f;
	public const	float		Z_OFFSET_SHADOWS								= -0.7f;
	public const	float		Z_OFFSET_TARGETS								= -0.5f;
	public const	float		Z_OFFSET_RESTCOUNTS								= -2.0f;

	public const 	float		MAHJONG_UPDATE_PARTIALLY_SELECTED_TIME_OFF		= 0.5f;
	public const 	float		MAHJONG_UPDATE_FULLY_SELECTED_TIME_OFF			= 0.75f;
	
	public 			List< Vector3 >
								tilesWorldCenterCache							{ get; private set; }
	
	public 			int			rows											{ get; private set; }
	public 			int			cols											{ get; private set; }
	
	public 			float		xInc											{ get; private set; }
	public 			float		yInc											{ get; private set; }
	public 			float		zInc											{ get; private set; }
	public 			float		xStart											{ get; private set; }
	public 			float		yStart											{ get; private set; }
	public 			float		zStart											{ get; private set; }
	
	public 			MahjongLayout
								mahjongLayout									{ get; private set; }
	
	private 		MahjongGrid	_mahjongGrid;
	
	/// <summary>
	/// pauseTime holds the Time.time at which the clock was paused, or -1 while it runs.
	/// currentTime is the elapsed play time, updated only while the clock runs.
	/// </summary>
	private			float		startTime;
	private			float		currentTime;
	private			float		pauseTime;

	private			int			score;


	public 			MahjongGrid mahjongGrid
	{
		get
		{
			return _mahjongGrid;
		}
		
		// Assigning a grid recomputes geometry from it at once, so the value must not be null.
		set
		{
			_mahjongGrid		= value;
			
			OnMahjongGridChanged();
			
			isFirstLayoutPlayed = true;
		}
	}

	
	public			bool		isFirstLayoutPlayed								{ get; private set; }


	//
	// Constructor / destructor
	//
	private MahjongManager()
	{
		tilesWorldCenterCache 	= new List< Vector3 >();
		rows					= 0;
		cols					= 0;
		xInc					= 0.0f;
		yInc					= 0.0f;
		zInc					= 0.0f;
		xStart					= 0.0f;
		yStart					= 0.0f;
		zStart					= 0.0f;
		
		isFirstLayoutPlayed		= false;
		
		ResetTime();
		
		mahjongLayout			= new MahjongLayout();
	}

	public void ResetScore()
	{
		score = 0;
	}

	public int GetCurrentScore()
	{
		return score;
	}

	/// <summary>
	/// Negative results are clamped, e.g. 4 plus -10 gives 0.
	/// </summary>
	public void AddToScore( int p_value ) 
	{
		score += p_value;

		if( score < 0 )
		{
			score = 0;
		}
	}
	
	public void ResetTime() {
		// pauseTime is set to the time, so a new game starts paused until the first pair.
		pauseTime	= startTime = Time.time;
		
		currentTime	= 0;
	}
	
	public void UpdateTime() {
		// pauseTime is negative only while running.
		if ( pauseTime < 0.0f )
		{
			currentTime = Time.time - startTime;
		}
	}

	public float GetCurrentTime() {
		return currentTime;
	}

	/// <summary>
	/// Resuming shifts startTime by the paused span. Started at 10, paused at 25 (15 s elapsed) and
	/// resumed at 40, startTime becomes 25, so elapsed time continues from 15.
	/// </summary>
	public void PauseTime( bool p_isPause )
	{
		if (p_isPause) 
		{
			// A second pause keeps the time of the first one.
			if ( pauseTime < 0.0f )
			{
				pauseTime = Time.time;
			}
		}
		else if( pauseTime >= 0.0f ) 
		{
			startTime = Time.time - ( pauseTime - startTime );
			
			pauseTime = -1.0f;
		}
		
		UpdateTime();
	}

	/// <summary>
	/// Grid units are half tiles. With 10 columns, xStart is -0.5*10*55 = -275, so column 4 lands
	/// at x = -55. yInc is negative, so rows go down from yStart, and each layer moves by -40 in z.
	/// </summary>
	public void OnMahjongGridChanged()
	{
		rows		= _mahjongGrid.getCountOfRows();
		cols		= _mahjongGrid.getCountOfCols();
		
		xInc		= 0.5f * TILE_WIDTH;
		yInc		= -0.5f * TILE_HEIGHT;
		zInc		= -TILE_DEPTH;
		
		xStart		= -0.5f * cols * xInc;
		yStart		= -0.5f * rows * yInc;
		zStart		= 0.0f;

		// Each tile's centre, where RestCountBehaviour puts its badge, for the picking by index.
		tilesWorldCenterCache.Clear();
		for( int i = 0 ; i < _mahjongGrid.getCountOfTiles() ; ++i )
		{
			tilesWorldCenterCache.Add( new Vector3( xStart + xInc * _mahjongGrid.getXOfTileAt( i ), yStart + yInc * _mahjongGrid.getYOfTileAt( i ), zStart + zInc * _mahjongGrid.getZOfTileAt( i ) ) );
		}
	}

	//
	// Singleton specific code
	//
	public static MahjongManager Instance
	{
		get { return instance; }
	}
	/// <summary>
	/// After Destroy, Instance returns null; nothing in this class creates a new instance.
	/// </summary>
	public static void Destroy()
	{
		instance = null;
	}
	static MahjongManager instance = new MahjongManager();
}
