/*
 * Flashes the renderer frame by frame: BlinkStart arms a timed blink, and Update hides it on every
 * nHideTime-th frame until the frame count passes g_nBlinkTime, or endlessly while g_bAlways is
 * set.
 */
using UnityEngine;

public class blink : MonoBehaviour {
	int g_nRunCount;
	public bool g_bReq;
	bool g_bVisibleAtTheEnd;
	public bool g_bAlways;
	public int nHideTime = 5;
	public int g_nBlinkTime = 30;
	
	// Use this for initialization
	void Start () {
	
	}
	
	public void BlinkStart(int _nblinktime, bool _bVisibleAfter)
	{
		g_nRunCount = 0;
		g_bReq = true;
		g_nBlinkTime = _nblinktime;
		g_bVisibleAtTheEnd = _bVisibleAfter;
	}
	
	public void VisAllow(bool _bVis)
	{
		if(_bVis)
		{
			GetComponent<Renderer>().enabled = true;
		}else
		{
			GetComponent<Renderer>().enabled = false;
		} 
	}
	
	// Update is called once per frame
	void Update () {
		if(g_bReq || g_bAlways)
		{
			// With nHideTime 5, frames 0, 5 and 10 are hidden and the rest shown.
			if(g_nRunCount % nHideTime == 0)
			{
				GetComponent<Renderer>().enabled = false;
			}else
			{
				GetComponent<Renderer>().enabled = true;
			}
			g_nRunCount ++;
			// With g_nBlinkTime 30, the blink stops after 31 frames; without g_bVisibleAtTheEnd,
			// the last frame's visibility stays.
			if(g_nRunCount > g_nBlinkTime && !g_bAlways)
			{
				g_bReq = false;
				if(g_bVisibleAtTheEnd)
				{
					GetComponent<Renderer>().enabled = true; 
				} 
			}
		}
	}
}
