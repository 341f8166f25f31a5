/*
 * On Start, if a shader level was saved with ES2, sets every material's shader: level 0 uses the
 * mobile directional-light vertex-lit shader, and 1 and 2 use Unlit/Texture. Other levels, or no
 * saved value, keep the current shaders.
 */
using UnityEngine;

public class shader_shadow : MonoBehaviour {
	
	
	// Use this for initialization
	void Start () {
		
		if(ES2.Exists("BattleCarHD_RT.DAT?tag=ShaderLevel"))
		{
			int nVQ = ES2.Load<int>("BattleCarHD_RT.DAT?tag=ShaderLevel");
			for( int i0 =0; i0 < GetComponent<Renderer>().materials.Length; i0 ++)
			{
				switch(nVQ)
				{
					
				case 0:					GetComponent<Renderer>().materials [i0].shader = Shader.Find ("Mobile/VertexLit (Only Directional Lights)");
					break;
				case 1:					GetComponent<Renderer>().materials [i0].shader = Shader.Find ("Unlit/Texture");
					break;
				case 2:					GetComponent<Renderer>().materials [i0].shader = Shader.Find ("Unlit/Texture");
					break;
				}
			}
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
