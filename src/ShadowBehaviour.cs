/*
 * Draws the tile shadows as one mesh of at most 200 textured quads and fades it in when the grid
 * is ready to be played. OnInitializeObjects creates the fixed-size arrays, the material and a
 * child object holding the mesh; it must run before UpdateShadows or OnAssignThemeToObjects, which
 * use them. UpdateShadows reads each tile's shadow mask and writes one quad per nonzero direction
 * around the tile. It then collapses the unused quads and uploads the whole arrays. Update drives
 * the material alpha from elapsedTimeSinceShowShadows, which the grid-ready message resets to -1.
 */
using UnityEngine;
using System;

public class ShadowBehaviour : MonoBehaviour, IRendering, IMessageObserver
{
#region internal members
	
	// texture
	const float UV_INC_WITH_TEXTURE_INNER_SPACE					= 0.06640625f;
	const float UV_WIDTH										= 0.0625f;
	
	/// <summary>
	/// Indexed by a 4-bit direction code from the shadow mask; entry n is the corner of its cell,
	/// so code 3 maps to u 0.0664, v 0.0664. Code 0 is never looked up, because zero codes are
	/// skipped.
	/// </summary>
	readonly public float[] UV_SHADOWS_U						= new float[] { 0.0f*UV_INC_WITH_TEXTURE_INNER_SPACE,
																				0.0f*UV_INC_WITH_TEXTURE_INNER_SPACE,
																				0.0f*UV_INC_WITH_TEXTURE_INNER_SPACE,
																				1.0f*UV_INC_WITH_TEXTURE_INNER_SPACE,
																				1.0f*UV_INC_WITH_TEXTURE_INNER_SPACE,
																				2.0f*UV_INC_WITH_TEXTURE_INNER_SPACE,
																				3.0f*UV_INC_WITH_TEXTURE_INNER_SPACE,
																				2.0f*UV_INC_WITH_TEXTURE_INNER_SPACE};
	readonly public float[] UV_SHADOWS_V						= new float[] { 0.0f*UV_INC_WITH_TEXTURE_INNER_SPACE,
																				0.0f*UV_INC_WITH_TEXTURE_INNER_SPACE,
																				1.0f*UV_INC_WITH_TEXTURE_INNER_SPACE,
																				1.0f*UV_INC_WITH_TEXTURE_INNER_SPACE,
																				0.0f*UV_INC_WITH_TEXTURE_INNER_SPACE,
																				0.0f*UV_INC_WITH_TEXTURE_INNER_SPACE,
																				0.0f*UV_INC_WITH_TEXTURE_INNER_SPACE,
																				1.0f*UV_INC_WITH_TEXTURE_INNER_SPACE};
	
	// interface
	readonly int MAX_SHADOW_QUADS 								= 200;
	
	// shader
	Shader shaderShadows										= null;
	
	// management
	float elapsedTimeSinceShowShadows;
	
	// objects
	Vector3[] arrayVerticesShadowsStatic						= null;
	Vector3[] arrayNormalsShadowsStatic							= null;
	Vector2[] arrayUVDiffuseShadowsStatic						= null;
	int[] arrayTrianglesShadowsStatic							= null;
	Mesh meshShadowsStatic										= null;
	Material materialShadowsStatic								= null;
	GameObject gameObjectShadowsStatic							= null;
	
	bool isInitialized 											= false;
	
	

#endregion

#region constructor and message reception

    void IMessageObserver.OnMessage(IMessage p_msg)
	{
		System.Type theClassType = p_msg.GetType();
		
		if (theClassType == typeof(MessageComputeNewGameShadows))
		{
			this.UpdateShadows();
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
		else if(theClassType == typeof(MessageMahjongGridReadyToBePlayed))
		{
			// Restarting at -1 keeps the shadows invisible for one second before a one-second fade
			// in. Alpha is zeroed here so no frame in between shows them fully.
			elapsedTimeSinceShowShadows = -1.0f;
			if (materialShadowsStatic != null)
			{
				materialShadowsStatic.SetColor("_Color", new Color(1f, 1f, 1f, 0f));
			}
		}
	}

#endregion

#region MonoBehaviour
	
	private void Awake()
	{
		MessageDispatcher.Instance.attachObserver(this, typeof(MessageUpdateObjectsUsingTheme));
		MessageDispatcher.Instance.attachObserver(this, typeof(MessageInitializeGameComponents));
		MessageDispatcher.Instance.attachObserver(this, typeof(MessageComputeNewGameShadows));
		MessageDispatcher.Instance.attachObserver(this, typeof(MessageMahjongGridReadyToBePlayed));
	}
	
	private void Start()
	{
	}
	
	private void Update()
	{
		// Once the fade has finished, alpha stays 1 and is set again every frame.
		float fadeCoef = 1.0f;
		
		if (elapsedTimeSinceShowShadows < 1.0f)
		{
			elapsedTimeSinceShowShadows += Time.deltaTime;
			
			if (elapsedTimeSinceShowShadows >= 1.0f)
			{
				elapsedTimeSinceShowShadows = 1.0f;
			}
			
			// For example, at -0.4 alpha is 0, at 0.5 it is sin(pi/4), about 0.71, and at 1 it is
			// 1. The clamp to 1 stops this branch from running on later frames.
			if(elapsedTimeSinceShowShadows < 0)
			{
				fadeCoef = 0;
			}
			else
			{
				// incrementally ease in the alpha factor 
				fadeCoef = Mathf.Sin(Mathf.PI/2.0f * elapsedTimeSinceShowShadows);
			}
		}

		if (materialShadowsStatic != null)
		{
			materialShadowsStatic.SetColor("_Color", new Color(1f, 1f, 1f, fadeCoef));
		}
	}

#endregion

#region interface IRendering
	
	public void OnInitializeObjects()
	{
		if (isInitialized == false)
		{
			// get shader
			shaderShadows = Shader.Find("Transparent/VertexLit");
			
			// init lists
			arrayVerticesShadowsStatic 					= new Vector3[MAX_SHADOW_QUADS * 4];
			arrayNormalsShadowsStatic 					= new Vector3[MAX_SHADOW_QUADS * 4];
			arrayUVDiffuseShadowsStatic 				= new Vector2[MAX_SHADOW_QUADS * 4];
			arrayTrianglesShadowsStatic 				= new int[MAX_SHADOW_QUADS * 6];
			
			// static initialisations
			for (int n=0 ; n<MAX_SHADOW_QUADS*4 ; n++)
			{
				// Normals never change, so they are set only here; all of them face -z.
				arrayNormalsShadowsStatic[n].Set(0f, 0f, -1.0f);
			}
			
			// create the render objects
			meshShadowsStatic 							= new Mesh();
			materialShadowsStatic 						= new Material(shaderShadows);
			materialShadowsStatic.SetColor("_Color", Color.white);
			// Unity draws lower queues first, so at 3012 the shadows come before the rest counts
			// at 3028.
			materialShadowsStatic.renderQueue 			= 3000+12;	// want to be rendered under the tiles but over the background and the grass
			
			gameObjectShadowsStatic 					= new GameObject(	"Static shadows", 
																		new System.Type[]{	typeof(MeshRenderer),
																							typeof(MeshFilter) });
			gameObjectShadowsStatic.transform.parent	= this.transform;
			gameObjectShadowsStatic.transform.Translate(0f, 0f, 0f);
			gameObjectShadowsStatic.GetComponent<MeshFilter>().mesh = meshShadowsStatic;
			gameObjectShadowsStatic.GetComponent<Renderer>().material = materialShadowsStatic;
			// The child takes this object's layer, so it is culled and rendered the same way.
			gameObjectShadowsStatic.layer = this.gameObject.layer;
		}
		
		this.OnAssignThemeToObjects();
		
		isInitialized = true;
	}
	
    /// <summary>
    /// Shadow cells come from the tiles' diffuse atlas. This needs materialShadowsStatic, so
    /// OnInitializeObjects must have run first.
    /// </summary>
    public void OnAssignThemeToObjects()
    {
		Texture diffuse = ThemeManager.Instance.GetThemeTexture(ThemeStructure.TILES_DIFFUSE);
		
		materialShadowsStatic.SetTexture("_MainTex", diffuse);
    }
    
	public void UpdateShadows()
	{
		MahjongManager theMahjongManager = MahjongManager.Instance;
		MahjongGrid grid = theMahjongManager.mahjongGrid;
		
		float l_xInc 				= MahjongManager.Instance.xInc;
		float l_yInc 				= MahjongManager.Instance.yInc;
		float l_zInc 				= MahjongManager.Instance.zInc;
		
		// The grid origin is shifted in x and y by Z_OFFSET_XY_SHADOWS and in depth by
		// Z_OFFSET_SHADOWS. Each tile then adds a further -1 in x and +1 in y.
		float l_xStart 				= MahjongManager.Instance.xStart - MahjongManager.Z_OFFSET_XY_SHADOWS;
		float l_yStart 				= MahjongManager.Instance.yStart + MahjongManager.Z_OFFSET_XY_SHADOWS;
		float l_zStart 				= MahjongManager.Instance.zStart + MahjongManager.Z_OFFSET_SHADOWS;
		
		int shadowsCount			= 0;
		
		// shadowsCount counts vertices, four per quad, so the limit is compared against
		// MAX_SHADOW_QUADS * 4, before each quad.
		for (int n=0, nbTiles=grid.getCountOfTiles(), maxIndex=MAX_SHADOW_QUADS*4 ; n<nbTiles && shadowsCount<maxIndex ; n++)
		{
			int mask 					= grid.getShadowMasks(n);
			// A zero mask means the tile casts no shadow.
			if (mask == 0)
			{
				continue;
			}
			
			// get directions
			int	shadow1 				= (mask & 0xF000) >> 12;
			int	shadow2 				= (mask & 0xF00) >> 8;
			int	shadow3 				= (mask & 0xF0) >> 4;
			int	shadow4 				= (mask & 0x0F);
			
			// get bases
			float l_xTranslation 		= l_xStart + l_xInc*grid.getXOfTileAt(n) - 1f;
			float l_yTranslation 		= l_yStart + l_yInc*grid.getYOfTileAt(n) + 1f;
			float l_zTranslation 		= l_zStart + l_zInc*grid.getZOfTileAt(n);
			
			// quads
			if (shadow1 > 0 && shadowsCount < maxIndex)
			{
				float u 				= UV_SHADOWS_U[shadow1];
				float v 				= UV_SHADOWS_V[shadow1];
				
				// Vertices go lower-left, lower-right, upper-left, upper-right. The lower pair
				// takes v+UV_WIDTH and the upper pair takes v, so the cell is flipped in v
				// relative to world y.
				arrayUVDiffuseShadowsStatic[shadowsCount].Set(u, v+UV_WIDTH);			arrayVerticesShadowsStatic[shadowsCount++].Set(l_xTranslation-l_xInc, l_yTranslation, l_zTranslation);
				arrayUVDiffuseShadowsStatic[shadowsCount].Set(u+UV_WIDTH, v+UV_WIDTH);	arrayVerticesShadowsStatic[shadowsCount++].Set(l_xTranslation, l_yTranslation, l_zTranslation);
				arrayUVDiffuseShadowsStatic[shadowsCount].Set(u, v);					arrayVerticesShadowsStatic[shadowsCount++].Set(l_xTranslation-l_xInc, l_yTranslation+l_yInc, l_zTranslation);
				arrayUVDiffuseShadowsStatic[shadowsCount].Set(u+UV_WIDTH, v);			arrayVerticesShadowsStatic[shadowsCount++].Set(l_xTranslation, l_yTranslation+l_yInc, l_zTranslation);
			}
			if (shadow2 > 0 && shadowsCount < maxIndex)
			{
				float u 				= UV_SHADOWS_U[shadow2];
				float v 				= UV_SHADOWS_V[shadow2];
				
				arrayUVDiffuseShadowsStatic[shadowsCount].Set(u, v+UV_WIDTH);			arrayVerticesShadowsStatic[shadowsCount++].Set(l_xTranslation, l_yTranslation, l_zTranslation);
				arrayUVDiffuseShadowsStatic[shadowsCount].Set(u+UV_WIDTH, v+UV_WIDTH);	arrayVerticesShadowsStatic[shadowsCount++].Set(l_xTranslation+l_xInc, l_yTranslation, l_zTranslation);
				arrayUVDiffuseShadowsStatic[shadowsCount].Set(u, v);					arrayVerticesShadowsStatic[shadowsCount++].Set(l_xTranslation, l_yTranslation+l_yInc, l_zTranslation);
				arrayUVDiffuseShadowsStatic[shadowsCount].Set(u+UV_WIDTH, v);			arrayVerticesShadowsStatic[shadowsCount++].Set(l_xTranslation+l_xInc, l_yTranslation+l_yInc, l_zTranslation);
			}
			if (shadow3 > 0 && shadowsCount < maxIndex)
			{
				float u 				= UV_SHADOWS_U[shadow3];
				float v 				= UV_SHADOWS_V[shadow3];
				
				arrayUVDiffuseShadowsStatic[shadowsCount].Set(u, v+UV_WIDTH);			arrayVerticesShadowsStatic[shadowsCount++].Set(l_xTranslation-l_xInc, l_yTranslation-l_yInc, l_zTranslation);
				arrayUVDiffuseShadowsStatic[shadowsCount].Set(u+UV_WIDTH, v+UV_WIDTH);	arrayVerticesShadowsStatic[shadowsCount++].Set(l_xTranslation, l_yTranslation-l_yInc, l_zTranslation);
				arrayUVDiffuseShadowsStatic[shadowsCount].Set(u, v);					arrayVerticesShadowsStatic[shadowsCount++].Set(l_xTranslation-l_xInc, l_yTranslation, l_zTranslation);
				arrayUVDiffuseShadowsStatic[shadowsCount].Set(u+UV_WIDTH, v);			arrayVerticesShadowsStatic[shadowsCount++].Set(l_xTranslation, l_yTranslation, l_zTranslation);
			}
			if (shadow4 > 0 && shadowsCount < maxIndex)
			{
				float u 				= UV_SHADOWS_U[shadow4];
				float v 				= UV_SHADOWS_V[shadow4];
				
				arrayUVDiffuseShadowsStatic[shadowsCount].Set(u, v+UV_WIDTH);			arrayVerticesShadowsStatic[shadowsCount++].Set(l_xTranslation, l_yTranslation-l_yInc, l_zTranslation);
				arrayUVDiffuseShadowsStatic[shadowsCount].Set(u+UV_WIDTH, v+UV_WIDTH);	arrayVerticesShadowsStatic[shadowsCount++].Set(l_xTranslation+l_xInc, l_yTranslation-l_yInc, l_zTranslation);
				arrayUVDiffuseShadowsStatic[shadowsCount].Set(u, v);					arrayVerticesShadowsStatic[shadowsCount++].Set(l_xTranslation, l_yTranslation, l_zTranslation);
				arrayUVDiffuseShadowsStatic[shadowsCount].Set(u+UV_WIDTH, v);			arrayVerticesShadowsStatic[shadowsCount++].Set(l_xTranslation+l_xInc, l_yTranslation, l_zTranslation);
			}
		}
        
		// shadowsCount is always a multiple of 4, because quads are written whole and the cap of
		// 800 is itself a multiple of 4.
		int shadowQuads 		= shadowsCount/4;
		int lastVertexIndex 	= shadowsCount - 1 + 3;
        // All 200 quads get indices: used quads become triangles 0-1-2 and 2-1-3 over their four
        // vertices, and the rest are made degenerate.
        for (int n=0 ; n<MAX_SHADOW_QUADS ; n++)
        {
        	int triangleIndex = n*6;
        	
        	if (n < shadowQuads)
        	{
				int vertex 						= n*4;
 				arrayTrianglesShadowsStatic[triangleIndex+0] 	= vertex+0;
 				arrayTrianglesShadowsStatic[triangleIndex+1] 	= vertex+1;
 				arrayTrianglesShadowsStatic[triangleIndex+2] 	= vertex+2;
 				
 				arrayTrianglesShadowsStatic[triangleIndex+3] 	= vertex+2;
 				arrayTrianglesShadowsStatic[triangleIndex+4] 	= vertex+1;
 				arrayTrianglesShadowsStatic[triangleIndex+5] 	= vertex+3;
        	}
        	else
        	{
        		// unused quads collapse onto a single vertex
 				arrayTrianglesShadowsStatic[triangleIndex+0] 	= lastVertexIndex;
 				arrayTrianglesShadowsStatic[triangleIndex+1] 	= lastVertexIndex;
 				arrayTrianglesShadowsStatic[triangleIndex+2] 	= lastVertexIndex;
 				
 				arrayTrianglesShadowsStatic[triangleIndex+3] 	= lastVertexIndex;
 				arrayTrianglesShadowsStatic[triangleIndex+4] 	= lastVertexIndex;
 				arrayTrianglesShadowsStatic[triangleIndex+5] 	= lastVertexIndex;
        	}
        }
        
        // Vertices are assigned before triangles because Unity checks triangle indices against the
        // vertex array already set. The full arrays are uploaded, including unused entries.
        meshShadowsStatic.Clear();
        meshShadowsStatic.vertices 								= arrayVerticesShadowsStatic;
        meshShadowsStatic.uv 									= arrayUVDiffuseShadowsStatic;
        meshShadowsStatic.normals 								= arrayNormalsShadowsStatic;
        meshShadowsStatic.triangles 							= arrayTrianglesShadowsStatic;
	}
    
    public void OnDestroyObjects()
    {
    }

#endregion
}
