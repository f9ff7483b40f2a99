/*
 * Draws a theme background behind the camera image. When a theme-loaded message arrives, it picks
 * one of the theme's numbered background textures at random. Before each render it copies that
 * texture onto the active render target. Until a texture is set, each pre-render with a grid
 * present starts a retry one second later.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class BackgroundImageBehaviour : MonoBehaviour, IMessageObserver
{
#region internal members
	
	private Texture backgroundTexture;
	
#endregion

#region constructor and message reception

    void IMessageObserver.OnMessage(IMessage p_msg)
	{
		System.Type theClassType = p_msg.GetType();
		
		if (theClassType == typeof(MessageThemeLoaded))
		{
			this.OnAssignThemeToObjects();
		}
	}

#endregion

#region MonoBehaviour
	
	private void Awake()
	{
		MessageDispatcher.Instance.attachObserver(this, typeof(MessageThemeLoaded));
	}
	
	private void Start()
	{
	}
	
	private void Update()
	{
	}

#endregion

#region theme and rendering
	
	private void OnAssignThemeToObjects()
	{
		int backgroundCount;
		// If the theme gives no background count, nothing is chosen and the previous texture
		// stays.
		if (ThemeManager.Instance.GetIntValue(ThemeStructure.BACKGROUND_IMAGES_COUNT, out backgroundCount) == true)
		{
			// 1 to max
			int rndIndex = GlobalUtils.GetRandom(0,backgroundCount) + 1;
			
			string indexStr = rndIndex.ToString();
			
			// The index string is appended to the prefix to form the theme key of one background
			// texture.
			backgroundTexture = ThemeManager.Instance.GetThemeTexture(ThemeStructure.BACKGROUND_IMAGE_PREFIX + indexStr);
		}
	}
	
	public void OnPreRender()
	{
		if (backgroundTexture != null)
		{
			// Graphics.Blit covers the whole target, so everything the camera draws afterwards
			// lands on top of it.
			Graphics.Blit(backgroundTexture, RenderTexture.active);
		}
		else
		{
			// delay the assignement, to be sure the theme system is loaded and understand something properly
			if (MahjongManager.Instance != null &&
				MahjongManager.Instance.mahjongGrid != null)
			{
				StartCoroutine(delayedBackgroundLoading());
			}
		}
	}
	
	private IEnumerator delayedBackgroundLoading()
	{
		yield return new WaitForSeconds(1);
	
		OnAssignThemeToObjects();
	}
	
#endregion
}
