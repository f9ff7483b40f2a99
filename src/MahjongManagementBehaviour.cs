/*
 * Runs the game's lifecycle on dispatcher messages: loading a layout, building a new MahjongGrid
 * from it, and scoring each matched pair with a combo system. After each pair it decides whether
 * the game is won, must be reshuffled, or is lost. Its Update also advances the game clock, posts
 * the time and score, and then calls MessageDispatcher.dispatchMessages once per frame. Every
 * score change goes through MessageMahjongAddScore, which this class handles itself by calling
 * MahjongManager.AddToScore. _comboList and countOfShuffles are per-game state, reset in
 * CreateNewMahjongGridFromCurrentLayout.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



public class	MahjongManagementBehaviour
	: MonoBehaviour
	, IMessageObserver
{
	/// <summary>
	/// One matched pair: both tile indices with their types and values. The combo scoring reads
	/// only the first tile's type1 and value1.
	/// </summary>
	private struct ComboElement {
		public int tile1;
		public int tile2;
		public int type1;
		public int value1;
		public int type2;
		public int value2;
		public ComboElement (int p_tile1, int p_type1, int p_value1, int p_tile2, int p_type2, int p_value2) {
			tile1 = p_tile1;
			type1 = p_type1 ;
			value1 = p_value1 ;
			tile2 = p_tile2  ;
			type2 = p_type2  ;
			value2 = p_value2 ;
		}
	}

	/// <summary>
	/// Shuffles left for when no move remains. It is set per difficulty for each new game and
	/// decremented on each successful shuffle.
	/// </summary>
	public int countOfShuffles;



	/// <summary>
	/// Pairs of the current combo in match order. A pair that would break the series ends the combo
	/// and starts a new one.
	/// </summary>
	private List<ComboElement> _comboList = new List<ComboElement>();

	/// <summary>
	/// Set once a win or loss has been announced, so later association checks do not announce it
	/// again. It is cleared when a new game is created.
	/// </summary>
	private bool messageWinLostSent;
    
    void IMessageObserver.OnMessage( IMessage p_msg )
	{
		Type m_type = p_msg.GetType();

		if( m_type == typeof( MessageLoadNewGameLayout ) )
		{
			// Inputs stay disabled until the new grid is ready to be played
			// (CreateNewMahjongGridFromCurrentLayout enables them).
			MessageDispatcher.Instance.postMessage( MessageDisableInputs.Create() );

			MessageLoadNewGameLayout l_msg = p_msg as MessageLoadNewGameLayout;
		
			// A corrupt description is only logged, and the last-played preferences are left
			// unchanged; a new game is still requested with a fresh random seed.
			if ( false == MahjongManager.Instance.mahjongLayout.loadFromStringDescription( l_msg.layoutDescription ) )
			{
				Debug.Log( "Layout description is corrupted: " + l_msg.layoutDescription );
			} else {
                UserPreferences.SetLastLayoutPlayedIndex(l_msg.layoutIndex);
                UserPreferences.SetLastLayoutPlayedName(l_msg.layoutName);
                UserPreferences.SetLastLayoutPlayedCRC(MahjongManager.Instance.mahjongLayout.computeCRC());
            }

            MessageDispatcher.Instance.postMessage( MessageCreateNewGameFromCurrentLayout.Create( new System.Random().Next() ) );
        }
		else if( m_type == typeof( MessageCreateNewGameFromCurrentLayout ) )
		{
			CreateNewMahjongGridFromCurrentLayout( ( p_msg as MessageCreateNewGameFromCurrentLayout ).seed );
			// Cleared after the grid is built, so the new game's end can be announced.
			messageWinLostSent = false;
		}
		else if( m_type == typeof( MessageMahjongEventNewAssociation ) )
		{
			// The first pair of a game starts the clock, since ResetTime leaves it paused. The
			// pair's score is posted before the win or loss check runs.
			MessageMahjongEventNewAssociation	l_msg	= p_msg as MessageMahjongEventNewAssociation;
			
			//Associate the two Mahjongs
			MahjongManager.Instance.PauseTime( false );
			MessageDispatcher.Instance.postMessage( MessageMahjongAddScore.Create( GetScoreAssociatedWithAssociationOfTiles( l_msg.tile1, l_msg.tile2 ) ) );
			OnMessageMahjongEventNewAssociation();
		}
		else if ( m_type == typeof( MessageMahjongGamePause ) ) 
		{
			MessageMahjongGamePause l_casted_msg = (MessageMahjongGamePause) p_msg;
			
			MahjongManager.Instance.PauseTime( l_casted_msg.isActivatePause );
		}
		else if(m_type == typeof(MessageShowSpecifiedGameAdvice))
        {
            // Showing a hint costs 5 points, clamped at zero by AddToScore.
            MessageDispatcher.Instance.postMessage(MessageMahjongAddScore.Create(-5));
        }
        else if (m_type == typeof(MessageMahjongAddScore))
        {
            MessageMahjongAddScore l_msg = (MessageMahjongAddScore) p_msg;

            MahjongManager.Instance.AddToScore(l_msg.score);
        }
    }
	
    void OnApplicationQuit()
    {
    }

    void Awake()
    {
		MessageDispatcher.Instance.attachObserver( this, typeof( MessageLoadNewGameLayout ) );
		MessageDispatcher.Instance.attachObserver( this, typeof( MessageCreateNewGameFromCurrentLayout ) );
		MessageDispatcher.Instance.attachObserver( this, typeof( MessageMahjongEventNewAssociation ) );
		MessageDispatcher.Instance.attachObserver( this, typeof( MessageMahjongGamePause ) );
		MessageDispatcher.Instance.attachObserver( this, typeof( MessageShowSpecifiedGameAdvice ) );
		MessageDispatcher.Instance.attachObserver( this, typeof( MessageMahjongAddScore ) );
	}
	
	// Update is called once per frame
	void Update()
    {
    	// The time and score are posted every frame, and dispatchMessages is called after these
    	// posts.
    	MahjongManager.Instance.UpdateTime();
    	
    	MessageDispatcher.Instance.postMessage( MessageMahjongGameTimeUpdated.Create( MahjongManager.Instance.GetCurrentTime() ) );
    	MessageDispatcher.Instance.postMessage( MessageMahjongGameScoreUpdated.Create( MahjongManager.Instance.GetCurrentScore() ) );
    	
		MessageDispatcher.Instance.dispatchMessages();
	}

    /// <summary>
    /// Order matters here. Time, score and combos are reset before the grid is built. Assigning
    /// mahjongGrid then recomputes MahjongManager's geometry and tile-centre cache before the
    /// initialise, shadow, ready and enable-input messages go out.
    /// </summary>
    void CreateNewMahjongGridFromCurrentLayout(int p_seed)
    {
		MahjongManager		l_manager				= MahjongManager.Instance;

		MessageDispatcher	l_dispatcher			= MessageDispatcher.Instance;
		
		l_manager.ResetTime();
		l_manager.ResetScore();
		_comboList.Clear();

		MahjongGrid			l_mahjongGrid			= new MahjongGrid( false );
		
		l_mahjongGrid.buildFromModel( l_manager.mahjongLayout, p_seed );
		
		l_manager.mahjongGrid						= l_mahjongGrid;
		
		l_dispatcher.postMessage( MessageInitializeGameComponents.Create() );
		l_dispatcher.postMessage( MessageComputeNewGameShadows.Create() );
		l_dispatcher.postMessage( MessageMahjongGridReadyToBePlayed.Create() );
		l_dispatcher.postMessage( MessageEnableInputs.Create() );

		// Expert gets no shuffle, normal one, and novice ten; any other difficulty keeps the
		// previous count.
		StatisticEntry.Difficulty l_current_diff = UserPreferences.GetCurrentDifficulty();

		if( l_current_diff == StatisticEntry.Difficulty.DIFFICULTY_EXPERT )
		{
			countOfShuffles	= 0;
		} else if( l_current_diff == StatisticEntry.Difficulty.DIFFICULTY_NORMAL ) {
			countOfShuffles	= 1;
		} else if( l_current_diff == StatisticEntry.Difficulty.DIFFICULTY_NOVICE ) {
			countOfShuffles	= 10;
		}
	}
	
	/// <summary>
	/// Called after each association is scored; decides whether the game continues, is won, is
	/// reshuffled or is lost.
	/// </summary>
	void OnMessageMahjongEventNewAssociation()
	{
		MahjongManager		l_manager			= MahjongManager.Instance;

		MessageDispatcher	l_dispatcher		= MessageDispatcher.Instance;

		MahjongGrid			l_mahjongGrid		= l_manager.mahjongGrid;

		if( l_mahjongGrid != null )
		{
			// Check if we can play
			if( messageWinLostSent == false
			  && l_mahjongGrid.commandAddNewAdvices( false ) == 0 )
			{
				// Reached when no end has been announced and commandAddNewAdvices(false) returns
				// 0. With no tiles left it is a win, and the unfinished combo is added as a bonus,
				// e.g. two consecutive same-type values add 18. Otherwise a shuffle is tried while
				// any remain, and the game is lost when none do.
				if( l_mahjongGrid.commandGetCountOfRestingTiles() == 0 )
				{

					// The game should be over
					MahjongManager.Instance.PauseTime( true );

					// Update the score
					MessageDispatcher.Instance.postMessage( MessageMahjongAddScore.Create( AnalyseCombo( _comboList ) ) );

					l_dispatcher.postMessage( MessageMahjongGameIsWon.Create() );
                    l_dispatcher.postMessage( MessagePlayAudioFx.Create( ThemeManager.Instance.GetThemeFx( ThemeStructure.GAMEEVENT_FX_GAME_IS_WON ), MessagePlayAudioFx.TYPE.STANDARD_FX ) );

					messageWinLostSent = true;
				}
				else if( countOfShuffles > 0 )
				{
					// The shuffle keeps the current seed. A true result uses up one shuffle; false
					// ends the game as lost.
					if( l_mahjongGrid.commandGenerateNewGame( true, l_mahjongGrid.getSeed() ) )
					{
						l_dispatcher.postMessage( MessageMahjongUpdateTilesUV.Create() );
						l_dispatcher.postMessage( MessageComputeNewGameShadows.Create() );
						l_dispatcher.postMessage( MessageMahjongGameIsBeingShuffled.Create() );
                        l_dispatcher.postMessage( MessagePlayAudioFx.Create( ThemeManager.Instance.GetThemeFx( ThemeStructure.GAMEEVENT_FX_TILES_COMBO ), MessagePlayAudioFx.TYPE.STANDARD_FX ) );

                        countOfShuffles--;
					}
					else
					{
						// The shuffle is not working:
						MahjongManager.Instance.PauseTime( true );

						l_dispatcher.postMessage( MessageMahjongGameShowParticles.Create( false ) );
						l_dispatcher.postMessage( MessageMahjongGameIsLost.Create() );
                        l_dispatcher.postMessage( MessagePlayAudioFx.Create( ThemeManager.Instance.GetThemeFx( ThemeStructure.GAMEEVENT_FX_GAME_IS_LOST ), MessagePlayAudioFx.TYPE.STANDARD_FX ) );

                        messageWinLostSent = true;
					}
				}
				else if ( countOfShuffles <= 0 )
				{
					// The game should be over
					MahjongManager.Instance.PauseTime( true );

					l_dispatcher.postMessage( MessageMahjongGameShowParticles.Create( false ) );
					l_dispatcher.postMessage( MessageMahjongGameIsLost.Create() );
                    l_dispatcher.postMessage( MessagePlayAudioFx.Create( ThemeManager.Instance.GetThemeFx( ThemeStructure.GAMEEVENT_FX_GAME_IS_LOST ), MessagePlayAudioFx.TYPE.STANDARD_FX ) );

                    messageWinLostSent = true;
				}
			}
			else
			{
				
				// Otherwise the remaining count is posted. At 4 tiles the particle background
				// fades in, and at 2 the win particles start. This branch also runs after an end
				// has been announced.
				int l_restCount = l_mahjongGrid.commandGetCountOfRestingTiles();
				l_dispatcher.postMessage( MessageMahjongGameRestingTiles.Create( l_restCount ) );
				
				if( l_restCount == 4 )
				{
					l_dispatcher.postMessage( MessageMahjongGamePrepareShowParticles.Create() );
				}
				else if( l_restCount == 2 )
				{
					l_dispatcher.postMessage( MessageMahjongGameShowParticles.Create( true ) );
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the points this pair earns now. With an empty list the pair can continue, since a
	/// one-pair list scores 2, so it earns 2 and becomes the first entry. If a later pair breaks
	/// the series, the existing combo is scored by AnalyseCombo, its tiles lose the combo highlight
	/// and the list is cleared. The breaking pair earns that combo score instead of 2 and starts
	/// the new list.
	/// </summary>
	private int GetScoreAssociatedWithAssociationOfTiles( int tile1, int tile2 ) {
		int result = 0;
		
		MahjongGrid l_mahjongGrid = MahjongManager.Instance.mahjongGrid;
		
		if( l_mahjongGrid != null )
		{
			int type0 	= l_mahjongGrid.getTypeOfTileAt( tile1 );
			int type1 	= l_mahjongGrid.getTypeOfTileAt( tile2 );
			int value0 	= l_mahjongGrid.getValueOfTileAt( tile1 );
			int value1 	= l_mahjongGrid.getValueOfTileAt( tile2 );

			ComboElement ce = new ComboElement( tile1, type0, value0, tile2, type1, value1 );
						
			if( CanContinueCombo( ce ) ) {
				// Then just add 2 points.
				result = 2;
			} else {
				result = AnalyseCombo( _comboList );
				
				for( int i = 0, count = _comboList.Count ; i < count ; ++i ) 
				{
					l_mahjongGrid.setActivateComboForTiles( false
						                                  , _comboList[i].tile1
					                                      , _comboList[i].tile2 );
				}

				_comboList.Clear();
			}
			
			// The new pair is always appended and highlighted, whether it extended the combo or
			// started a new one.
			_comboList.Add( ce );
			
			l_mahjongGrid.setActivateComboForTiles( true
				                                  , tile1
                                                  , tile2 );

			MessageDispatcher.Instance.postMessage( MessageMahjongGameTilesInsertedIntoComboList.Create( tile1
					                                                                               , tile2 ) );
		}
		
		return result;
	}
	
	/// <summary>
	/// Tests the pair by appending it, scoring, and removing it again, so _comboList is unchanged
	/// on return. Any non-negative score means the series still holds.
	/// </summary>
	private bool CanContinueCombo( ComboElement p_ce ) {
		bool result = false;
		
		_comboList.Add( p_ce );
		result = AnalyseCombo( _comboList ) >= 0;
		_comboList.RemoveAt( _comboList.Count - 1 );
		
		return result;
	}
	
	/// <summary>
	/// An empty list scores 0 and a single pair 2. For longer lists the growing series is tried
	/// first, then the identity series, and -1 means no valid combo. GetIdentitySerieScore returns
	/// -1 beyond two pairs, so only a growing series can extend a combo past two pairs.
	/// </summary>
	private int AnalyseCombo( List< ComboElement > p_array ) {
		int result = -1;
		
		if( p_array == null
			 || p_array.Count == 0 ) 
		{
			result = 0;
		} else if( p_array.Count == 1 ) {
			result = 2;
		} else {
			int type0;
			
			type0 = GetGrowingSerieScore( p_array );
			if( type0 > 0 ) {
				result = type0;
			} else {
				type0 = GetIdentitySerieScore( p_array );
				if( type0 > 0 ) {
					result = type0;
				}
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Scores exactly two pairs by the first tile of each; any other count gives -1. Types 7 and 5
	/// need matching types (2000 and 3000). Types 6 and 4 score more for equal values (1000 or 500,
	/// and 500 or 250). Two standard tiles of equal value score 3.
	/// </summary>
	private int GetIdentitySerieScore( List< ComboElement > p_array ) {
		if( p_array == null
			 || p_array.Count < 2 )
		{
			return -1;
		}
		
		if( p_array.Count == 2 ) {
			int type0 	= p_array[ 0 ].type1;
			int type1 	= p_array[ 1 ].type1;
			int value0 	= p_array[ 0 ].value1;
			int value1 	= p_array[ 1 ].value1;
			
			if( type0 == 7 ) {
				return type1 == type0 ? 2000 : -1;
			} else if( type0 == 5 ) {
				return type1 == type0 ? 3000 : -1;
			} else if( type0 == 6 ) {
				if( type1 == type0 ) {
					return value0 == value1 ? 1000 : 500;
				} else {
					return -1;
				}
			} else if( type0 == 4 ) {
				if( type1 == type0 ) {
					return value0 == value1 ? 500 : 250;
				} else {
					return -1;
				}
			} else if( isStandardTile( type0 )
				         &&	isStandardTile( type1 )
				           && value0 == value1 ) {
				return 3;
			} else if( isStandardTile( type1 ) ) {
				if( type0 == type1 ) {
					return value0 == value1 ? 20 : -1;
				} else {
					bool ok = true;
					
					for ( int i = 0, count = p_array.Count; i < count; i++ ) 
					{
						if( p_array[ i ].value1 != value0 ) {
							ok = false;
							break;
						}
					}
					
					if( ok == true ) {
						return p_array.Count * (int) Mathf.Pow( 1.3f, p_array.Count );
					}
				}
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// Scores a run where every pair's first tile is standard and each value is one more than the
	/// one before, e.g. values 3, 4, 5. The score is count * base^count. The base is 3 when every
	/// type equals the first pair's type and 2 when any differs, so three pairs score 81 or 24.
	/// </summary>
	private int GetGrowingSerieScore( List< ComboElement > p_array ) {
		if( p_array == null
			 || p_array.Count < 2 )
		{
			return -1;
		}
		
		ComboElement	ce0			= p_array[ 0 ];
		int				type0		= ce0.type1;
		bool			isSameType	= false;
		
		if( false == isStandardTile( type0 ) ) {
			return -1;
		}
		
		for( int i = 1, count = p_array.Count ; i < count ; ++i ) 
		{
			ComboElement ce1 = p_array[ i ];
			
			if( ! isStandardTile( ce1.type1 ) ) {
				return -1;
			}
			if( ce0.value1 + 1 != ce1.value1 ) {
				return -1;
			}
			// Compares with the first pair's type, which is never updated here; setting this flag
			// selects base 2 below.
			if( type0 != ce1.type1 ) {
				isSameType		= true;
			}
			
			ce0 = ce1;
		}
		
		int result = p_array.Count * (int)( isSameType ? Mathf.Pow( 2, p_array.Count ) : Mathf.Pow( 3, p_array.Count ) );
		
		return result;
	}
	
	
	/// <summary>
	/// Types 1, 2 and 3 are the only ones allowed in a growing series and in the equal-value
	/// identity case.
	/// </summary>
	private bool isStandardTile( int p_type ) {
		return p_type == 1
	           	  || p_type == 2
	           	  || p_type == 3;
	}
}
