/*
 * Shows and hides the end-of-game particle effects and their background in response to dispatcher
 * messages. Each entry of particlesForWinning belongs to a theme, and the current theme's index
 * picks which one is switched on. Its child ParticleSystems are cached on first use, and emission
 * is toggled on show or hide. Update deactivates an entry once all its systems have no particles
 * left, so hiding lets live particles finish. The background fades in and out with TweenAlpha and
 * is deactivated when its fade-out ends.
 */
using UnityEngine;
using System;

public class MahjongParticles : MonoBehaviour
        , IMessageObserver
{
	public GameObject[] particlesForWinning;

	public GameObject backgroundForParticles;
	
	/// <summary>
	/// For each entry, its child ParticleSystems, filled lazily by EnableParticleEmission; a null
	/// inner array means the entry has not been shown yet.
	/// </summary>
	private ParticleSystem[][] _cacheParticlesSystems;

	/// <summary>
	/// Delay before Update starts checking for finished effects; once it reaches zero it stays
	/// there, and the check runs every frame.
	/// </summary>
	private float _timeBeforeNextUpdate;
	
    void IMessageObserver.OnMessage(IMessage p_msg)
    {
        Type m_type = p_msg.GetType();

		// Two tiles left shows the effect, while a loss (isShow false) or a win hides it.
		if( m_type == typeof( MessageMahjongGameShowParticles ) )
        {
			MessageMahjongGameShowParticles l_msg = (MessageMahjongGameShowParticles) p_msg;
			
			if( l_msg.isShow == true )
			{
				ShowParticlesWin();
			} else {
				HideParticlesWin();
			}
        } 
		else if( m_type == typeof( MessageMahjongGamePrepareShowParticles ) )
        {
			ShowBackground();
		} 
		else if( m_type == typeof( MessageMahjongGameIsWon ) )
		{
            HideParticlesWin();
        }
    }
	
	void Awake()
    {
		MessageDispatcher.Instance.attachObserver( this, typeof( MessageMahjongGameShowParticles ) );
		MessageDispatcher.Instance.attachObserver( this, typeof( MessageMahjongGamePrepareShowParticles ) );
		MessageDispatcher.Instance.attachObserver( this, typeof( MessageMahjongGameIsWon ) );

		// The inner arrays stay null until an effect is first enabled.
		_cacheParticlesSystems = new ParticleSystem[ particlesForWinning.Length ][];

		for( int i = 0 ; i < particlesForWinning.Length ; ++i )
		{
			GameObject obj = particlesForWinning[ i ];

			if( obj != null )
			{
				obj.SetActive( false );
			}
		}

		backgroundForParticles.SetActive( false );
	}
	
	// Update is called once per frame
	void Update()
    {
		_timeBeforeNextUpdate -= Time.deltaTime;

		if( _timeBeforeNextUpdate <= 0 ) {
			_timeBeforeNextUpdate = 0;

			for( int i = 0 ; i < particlesForWinning.Length ; ++i )
			{
				if( particlesForWinning[ i ] != null && particlesForWinning[ i ].activeInHierarchy )
				{
					ParticleSystem[] arr = _cacheParticlesSystems[ i ];

					if( arr != null )
					{
						// An active entry is hidden only when every cached system has zero
						// particles; entries never shown have no cache and are left alone.
						bool canBeHidden = true;

						for( int j = 0 ; j < arr.Length ; ++j )
						{
							if( arr[ j ].particleCount != 0 )
							{
								canBeHidden = false;
								break;
							}
						}

						if( canBeHidden ) {
	                        particlesForWinning[ i ].SetActive( false );
						}
					}
				}
			}
		}
	}
	
	private void ShowBackground()
	{
		this.backgroundForParticles.SetActive( true );
		
		TweenAlpha.Begin( backgroundForParticles, 0.3f, 1.0f );
	}
	
	private void HideBackground()
	{
		// When the fade to 0 over 0.3 s ends, the tween calls OnBackgroundHidden by name on this
		// GameObject, which deactivates the background.
		TweenAlpha l_tween = TweenAlpha.Begin( backgroundForParticles, 0.3f, 0.0f );
		
		l_tween.eventReceiver 	= this.gameObject;
		l_tween.callWhenFinished	= "OnBackgroundHidden";
	}
	
	private void OnBackgroundHidden() 
	{
		this.backgroundForParticles.SetActive( false );
	}
	
	private void ShowParticlesWin( )
	{
		// Gives the new emission a second to produce particles before Update may hide the effect
		// for having none.
		_timeBeforeNextUpdate = 1.0f;

		int l_indexOfTheme = GlobalUtils.GetIndexOfTheme( UserPreferences.GetCurrentTheme() );
		this.EnableParticleEmission( l_indexOfTheme, true );
        ShowBackground();
	}
	
	private void HideParticlesWin( )
	{
		int l_indexOfTheme = GlobalUtils.GetIndexOfTheme( UserPreferences.GetCurrentTheme() );
		this.EnableParticleEmission( l_indexOfTheme, false );
        HideBackground();
	}
	
	private void EnableParticleEmission( int p_particleSystemIndex, bool p_isEnableEmission )
	{
		// An index of -1 covers every entry; any other index covers just that one.
		int 				l_idMin		= p_particleSystemIndex == (-1) ? 0 : p_particleSystemIndex;
		int 				l_idMax		= p_particleSystemIndex == (-1) ? particlesForWinning.Length : p_particleSystemIndex + 1;
		
		for( int i = l_idMin ; i < l_idMax ; ++i )
		{
			ParticleSystem[] arr = _cacheParticlesSystems[ i ];

			// On first use, the object is activated before its child systems are collected and
			// cached.
			if( arr == null ) {
				GameObject obj = particlesForWinning[ i ];
				if( obj != null ) {
					obj.SetActive( true );
					
					arr = obj.GetComponentsInChildren< ParticleSystem >();
					_cacheParticlesSystems[ i ] = arr;
				}
			}
			
			if( arr != null )
			{

				GameObject obj = particlesForWinning[ i ];

				if( obj != null ) {
					obj.SetActive( true );
				}
				
				for (int j = 0; j < arr.Length; j++) {
					// Hiding only stops emission; the object stays active until Update sees that
					// no particles are left.
					arr[j].enableEmission = p_isEnableEmission;
				}

			}
		}
	}	
}
