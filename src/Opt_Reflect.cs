/*
 * Sets every material on this object's renderer to a shader chosen by a quality level; only
 * ShaderUpdate does anything.
 */
using UnityEngine;

public class Opt_Reflect : MonoBehaviour {
 	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void ShaderUpdate(int nQty)
	{
		// Shaders change only when XML_DB.g_lis_GV_I holds more than 55 entries.
		if(XML_DB.g_lis_GV_I.Count > 55)
		{
			for (int it0 = 0; it0 < this.GetComponent<Renderer>().materials.Length; it0++) 
			{
				
				// Level 3 is the richest and 1 the cheapest; any other value leaves shaders
				// unchanged.
				switch (nQty) 
				{
				case 3:
					this.GetComponent<Renderer>().materials[it0].shader = Shader.Find("Reflective/Specular");
					break;
				case 2:
					this.GetComponent<Renderer>().materials[it0].shader = Shader.Find("Reflective/Diffuse");
					break;
				case 1:
					this.GetComponent<Renderer>().materials[it0].shader = Shader.Find("Mobile/VertexLit");
					break;
				}
			}
		}
	}

}
