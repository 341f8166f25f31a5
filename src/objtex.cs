/*
 * Swaps textures on this object's materials according to a level passed to TexUpdate.
 */
using UnityEngine;

public class objtex : MonoBehaviour {

	public int nType;
	public string  strResource;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Acts only when XML_DB.g_lis_GV_I has more than 55 entries and nType is 0. Level 2 loads
	/// objtex/&lt;strResource&gt;/050/&lt;main texture name&gt; into each material's node_2 slot,
	/// level 1 replaces the main texture with ingame/Brakes, and level 3 changes nothing.
	/// </summary>
	public void TexUpdate(int nQty)
	{
		string strMat;
		
		if(XML_DB .g_lis_GV_I.Count >55)
		{
			for (int i0 = 0; i0 < GetComponent<Renderer> ().materials.Length; i0++) {
				
				// 0 : car body basecolor..  not to change furni
				if(nType == 0)
				{	
					switch(nQty)
					{			
					case 3 : 
						break;
					case 2 :
						
						strMat =GetComponent<Renderer> ().materials[i0].mainTexture.name;
						Texture _brake = Resources.Load("objtex/"+ strResource +"/050/"+ strMat) as Texture;
						GetComponent<Renderer> ().materials[i0].SetTexture("node_2", _brake);
						print(nQty +"  "+strMat);
						
						break;
					case 1 :
						
						strMat =GetComponent<Renderer> ().materials[i0].mainTexture.name;
						Texture2D _light = Resources.Load("ingame/Brakes") as Texture2D;
						GetComponent<Renderer> ().materials[i0].mainTexture= _light;
						
						print(nQty +"  "+strMat);

						
						break;
					}
				}

							
			}

		}
	}
}
