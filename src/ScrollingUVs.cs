/*
 * Picks an up or down arrow texture from Resources at start, then, after all Update calls each
 * frame, shifts a material's texture offset by uvAnimationRate per second to scroll the arrows.
 */
using UnityEngine;

public class ScrollingUVs : MonoBehaviour
{
        public int materialIndex;
        public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
        public string textureName = "_MainTex";
        public bool		bFlipDir;

        Vector2 uvOffset = Vector2.zero;
        int		g_nRunningCount;
        // Use this for initialization
	void Start() {
		
		if (bFlipDir) {
			GetComponent<Renderer>().material.mainTexture = (Resources.Load("game2/arr_up") as Texture2D);
		} else {
			
			GetComponent<Renderer>().material.mainTexture = (Resources.Load("game2/arr_dn") as Texture2D);
		}
	}

        void LateUpdate()
        {
                // The offset keeps advancing while the renderer is hidden, so the arrows reappear
                // where elapsed time puts them rather than where they stopped.
                uvOffset += ( uvAnimationRate * Time.deltaTime );
                if( GetComponent<Renderer>().enabled )
                {
                        GetComponent<Renderer>().materials[ materialIndex ].SetTextureOffset( textureName, uvOffset );
                }
        }
}
