/*
 * Keeps a list of picture entries, each with three position slots, a picture name and link, and
 * three store links. It restores the list from ES2 storage, merges a newer list from the server,
 * and loads each texture from a local PNG or by download. On the first Update the list is created,
 * Load restores saved entries and starts their texture coroutines, then IE_GetPic asks the server
 * for a newer version. Coroutines and the merge only raise static request flags, and Update saves
 * on a later frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class gpic : MonoBehaviour {

	public static bool g_b_req_UI_Update = false;
	/// <summary>
	/// Update clears this and calls Save, so several requests in one frame give a single save.
	/// </summary>
	public static bool g_b_req_Save;
	public static bool g_b_req_server_check;
	public static List <clsGPData> g_lis_GPData;
	/// <summary>
	/// Static, so it is shared by every gpic, and only the first instance to update builds the
	/// list.
	/// </summary>
	public static bool g_b_InitDone;

	/// <summary>
	/// Sent to the server. It starts at 1, is replaced by the number after NEWGP_ in a reply, and
	/// is persisted under the GPICVER key.
	/// </summary>
	int g_n_VerID = 1;

	/// <summary>
	/// Prefix for the two ES2 keys: GPIC for the entry string and GPICVER for the version.
	/// </summary>
	string g_str_SaveFile = "AORRDX.DAT?tag=";
	string g_str_link = "http://www.gamestudio.example/app_db/aorrdx/gpic.php";

	void  Start (){

		
	}

	void  Update (){
		
		// The list must exist before Load adds to it, and Load runs before IE_GetPic so server
		// entries merge by nID into restored ones.
		if(!g_b_InitDone)
		{
			g_b_InitDone = true;

			g_lis_GPData = new List<clsGPData> ();
			Load ();
			StartCoroutine (IE_GetPic ());
		}

		if (g_b_req_Save) {
			g_b_req_Save = false;
			Save ();		
		}

	}

	/// <summary>
	/// Writes 12 fields per entry, each followed by '@', in the order Data_Int_set_To reads them;
	/// the first field is the list index.
	/// </summary>
	void  Save (){

		string tmp_str = string.Empty;

		for (int i0 = 0; i0 < g_lis_GPData.Count; i0++) {
			tmp_str = tmp_str + i0 +"@";
			tmp_str = tmp_str + g_lis_GPData [i0].nVisible+"@";
			tmp_str = tmp_str + g_lis_GPData [i0].nID+"@";
			tmp_str = tmp_str + g_lis_GPData [i0].nADVPos0+"@";
			tmp_str = tmp_str + g_lis_GPData [i0].nADVPos1+"@";
			tmp_str = tmp_str + g_lis_GPData [i0].nADVPos2+"@";
			tmp_str = tmp_str + g_lis_GPData [i0].nStatus+"@";
			tmp_str = tmp_str + g_lis_GPData [i0].strPicName+"@";
			tmp_str = tmp_str + g_lis_GPData [i0].strPicLNK+"@";
			tmp_str = tmp_str + g_lis_GPData [i0].strLNK_GP+"@";
			tmp_str = tmp_str + g_lis_GPData [i0].strLNK_IOS+"@";
			tmp_str = tmp_str + g_lis_GPData [i0].strLNK_AMZ+"@";
		}
		
		ES2.Save (tmp_str, g_str_SaveFile+"GPIC");

		ES2.Save (g_n_VerID,g_str_SaveFile+"GPICVER");
	}

	void  Load (){
		
		string tmp_str = string.Empty ;

		if( ES2.Exists(g_str_SaveFile+"GPIC"))
		{
			tmp_str = ES2.Load<string>(g_str_SaveFile+"GPIC");
			Data_Int_set_To(tmp_str);
		}

		if( ES2.Exists(g_str_SaveFile+"GPICVER"))
		{
			g_n_VerID = ES2.Load<int>(g_str_SaveFile+"GPICVER");
		}
	}

	public void  Data_Int_set_To ( string strIn){
		
		string err_msg = "none";
		
		string[] strGPSplit,strSplit;
		string strContent;
		
		strContent = strIn;
		
		strSplit = strContent.Split ('@');
		
		int nBase = 0;
		// Reads only whole 12-field groups. One saved entry splits into 13 parts because of the
		// trailing '@': 13 > 11 reads it at nBase 0, then 13 > 23 stops. int.Parse throws on a
		// non-numeric field, which ends the method before any texture is started.
		while (strSplit.Length > nBase + 11) 
		{
			int nCount;
			long lngToll;
			clsGPData TmpData = new clsGPData();

			strContent = strSplit[nBase + 0] ;
			nCount = int.Parse(strContent);

			strContent = strSplit[nBase + 1] ;
			TmpData.nVisible= int.Parse(strContent);

			strContent = strSplit[nBase + 2] ;
			TmpData.nID= int.Parse(strContent);

			strContent = strSplit[nBase + 3] ;
			TmpData.nADVPos0= int.Parse(strContent);
			strContent = strSplit[nBase + 4] ;
			TmpData.nADVPos1= int.Parse(strContent);
			strContent = strSplit[nBase + 5] ;
			TmpData.nADVPos2= int.Parse(strContent);

			strContent = strSplit[nBase + 6] ;
			TmpData.nStatus= int.Parse(strContent);

			TmpData.strPicName= strSplit[nBase + 7]  ;
			TmpData.strPicLNK= strSplit[nBase + 8]  ;

			TmpData.strLNK_GP= strSplit[nBase + 9]  ;
			TmpData.strLNK_IOS= strSplit[nBase + 10]  ;
			TmpData.strLNK_AMZ= strSplit[nBase + 11] ;

			print(TmpData.strLNK_AMZ);
			g_lis_GPData.Add(TmpData);

			nBase += 12;
		}
		// Only visible entries that had a texture before saving (8 after download, 18 after local
		// load) load now: from disk if the PNG exists, otherwise by download again.
		for(int i0=0; i0 < g_lis_GPData.Count; i0++)
		{
			if(g_lis_GPData[i0].nVisible == 1)
			if(g_lis_GPData[i0].nStatus == 8 || g_lis_GPData[i0].nStatus == 18)
			{
				if(IsInsidePicFolder(g_lis_GPData[i0].strPicName) && File.Exists(Application.persistentDataPath+"/"+ g_lis_GPData[i0].strPicName+".png"  ))
				{
					// Here 3 and 13 mark a load in progress. The coroutine sets 18 or 8 on success
					// and leaves the value unchanged on failure.
					g_lis_GPData[i0].nStatus = 3;
					StartCoroutine(g_lis_GPData[i0].IE_LoadLocalTexture());
				}else
				{
					g_lis_GPData[i0].nStatus = 13 ;
					
					StartCoroutine(g_lis_GPData[i0].IE_DownloadTexture());
				}
			}
		}

		print (" gpic count  "+g_lis_GPData.Count);
	}


	/// <summary>
	/// Posts the stored VerID and merges only when the reply contains NEWGP_. For example,
	/// NEWGP_5@&lt;xml&gt; sets g_n_VerID to 5 and parses the text after the first '@' as XML.
	/// </summary>
	IEnumerator IE_GetPic(){

		WWWForm form = new WWWForm();

		form.AddField( "VerID",  g_n_VerID );

		WWW www = new WWW(g_str_link,form); 


		yield return www;

		print ("gpic");
		print (www.text);



		string strContent;
		
		strContent = www.text;
		
		bool bExist = false;
		
		if(strContent.Contains("NEWGP_"))
		{

			string[] strSplit = strContent.Split ('@');
			
			
			string[] strGPSplit = strSplit[0].Split ('_');
			
			g_n_VerID = int.Parse( strGPSplit[1]);
			
			print("new gp version  " + g_n_VerID);

			XMLInStream inStream = new XMLInStream(strSplit[1]);
			
			int k;
			
			// Each ADV element updates every entry with the same ID. A match keeps its status
			// unless its PNG is missing, which resets it to 1.
			inStream.List("ADV", delegate(XMLInStream entryStream){
				int nID, nVisible, nPos0, nPos1, nPos2;
				string strPic, picLink, LNK_GP, LNK_IOS, LNK_AMZ;
				
				entryStream
					.Content("ID", out nID)
					.Content("Visible", out nVisible)
						.Content("ADVPos0", out nPos0)
						.Content("ADVPos1", out nPos1)
						.Content("ADVPos2", out nPos2)
						.Content("PIC_NAME", out strPic)
						.Content("PIC_LNK", out picLink)
							.Content("LNK_GP", out LNK_GP)
							.Content("LNK_IOS", out LNK_IOS)
							.Content("LNK_AMZ", out LNK_AMZ);
				
				print("GPIC name "+strPic);
				print("GPIC PicLnk "+picLink);
				print("GPIC LNK_GP "+LNK_GP);
				
				bExist = false;
				
				for(k=0;k < g_lis_GPData.Count; k++)
				{
					if(g_lis_GPData[k].nID == nID)
					{
						bExist = true;
						g_lis_GPData[k].nADVPos0 = nPos0;
						g_lis_GPData[k].nADVPos1 = nPos1;
						g_lis_GPData[k].nADVPos2 = nPos2;
						g_lis_GPData[k].strPicName= strPic;
						g_lis_GPData[k].nVisible= nVisible;
						if(IsInsidePicFolder(strPic) && File.Exists(Application.persistentDataPath+"/"+ strPic+".png"  ))
						{
							print(" downloaded and check : file existing.");
						}else
						{
							print(" downloaded and check : file Not existing. 000");
							g_lis_GPData[k].nStatus = 1;
						}
						g_lis_GPData[k].strPicLNK= picLink;
						g_lis_GPData[k].strLNK_GP= LNK_GP;
						g_lis_GPData[k].strLNK_IOS= LNK_IOS;
						g_lis_GPData[k].strLNK_AMZ= LNK_AMZ;
					}
				}
				
				// A new ID gets status 11 when its PNG already exists, to be read from disk, or 1
				// when it must be downloaded.
				if(!bExist)
				{
					clsGPData TmpData = new clsGPData();
					
					TmpData.nID = nID;
					TmpData.nVisible= nVisible;
					TmpData.nADVPos0= nPos0;
					TmpData.nADVPos1= nPos1;
					TmpData.nADVPos2= nPos2;
					TmpData.strPicName= strPic;					
					TmpData.strPicLNK= picLink;					
					TmpData.strLNK_GP= LNK_GP;					
					TmpData.strLNK_IOS= LNK_IOS;					
					TmpData.strLNK_AMZ= LNK_AMZ;	
					
					if(IsInsidePicFolder(strPic) && File.Exists(Application.persistentDataPath+"/"+ strPic+".png"  ))
					{
						print(" downloaded and check : file existing. 222");
						TmpData.nStatus = 11 ;
					}else
					{
						print(" downloaded and check : file Not existing. 001");
						TmpData.nStatus = 1 ;
					}
					g_lis_GPData.Add(TmpData);
				}
			});
			
			print("#### count "+g_lis_GPData.Count);

			
			g_b_req_Save = true;

			// new download
			for(k=0; k < g_lis_GPData.Count; k++)
			{
				// Acts only on visible entries: 1 becomes 3 and downloads, 11 becomes 13 and loads
				// from disk. Other statuses are left alone, so textures already loading or loaded
				// are not fetched again.
				if(g_lis_GPData[k].nStatus == 1)
					if(g_lis_GPData[k].nVisible == 1)
				{
					g_lis_GPData[k].nStatus = 3;
					StartCoroutine(g_lis_GPData[k].IE_DownloadTexture());
					print("downloading texture");
				}

				if(g_lis_GPData[k].nStatus == 11)
					if(g_lis_GPData[k].nVisible == 1)
				{
					g_lis_GPData[k].nStatus = 13;
					StartCoroutine(g_lis_GPData[k].IE_LoadLocalTexture());
					print("downloading texture");
				}
				
			}

			g_b_req_Save = true;
			g_b_req_UI_Update = true;
		}


	}

	/// <summary>
	/// Resolves the name plus .png under persistentDataPath and accepts it only if the full path
	/// still starts with the base folder plus a separator. A name such as ../x, or one that makes
	/// GetFullPath throw, gives false. The added separator stops a sibling folder sharing the base
	/// prefix from matching.
	/// </summary>
	private static bool IsInsidePicFolder(string strName){
		try
		{
			string strBase = Path.GetFullPath(Application.persistentDataPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string strFull = Path.GetFullPath(Application.persistentDataPath + "/" + strName + ".png");
			return strFull.StartsWith(strBase, System.StringComparison.Ordinal);
		}
		catch (System.Exception)
		{
			return false;
		}
	}

	/// <summary>
	/// Checks entries in list order, and slots 0, 1 and 2 within each entry. The first slot equal
	/// to nType on an entry with status 8 or 18 returns that entry's nVisible. No match returns 0,
	/// and the list must already have been created by Update.
	/// </summary>
	public static int Get_b_Visible_ADV(int nType){
		for(int i0=0; i0 < g_lis_GPData.Count; i0++)
		{
			if(g_lis_GPData[i0].nADVPos0 == nType)
				if(g_lis_GPData[i0].nStatus == 8 || g_lis_GPData[i0].nStatus == 18)
				return g_lis_GPData[i0].nVisible;
			if(g_lis_GPData[i0].nADVPos1 == nType)
				if(g_lis_GPData[i0].nStatus == 8 || g_lis_GPData[i0].nStatus == 18)
				return g_lis_GPData[i0].nVisible;	
			if(g_lis_GPData[i0].nADVPos2 == nType)
				if(g_lis_GPData[i0].nStatus == 8 || g_lis_GPData[i0].nStatus == 18)
				return g_lis_GPData[i0].nVisible;		
		}
		return 0;

	}

	/// <summary>
	/// Returns the texture of the first visible entry with nType in any slot, which is null until
	/// its load finishes. With no match it falls back to entry 0, so an empty list throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public static Texture2D Get_Tex2D_ADV(int nType){	
		for(int i0=0; i0 < g_lis_GPData.Count; i0++)
		{				
			if(g_lis_GPData[i0].nADVPos0 == nType)
				if(g_lis_GPData[i0].nVisible == 1)
				return g_lis_GPData[i0].Tex2D_Pic;
			if(g_lis_GPData[i0].nADVPos1 == nType)
				if(g_lis_GPData[i0].nVisible == 1)
					return g_lis_GPData[i0].Tex2D_Pic;	
			if(g_lis_GPData[i0].nADVPos2 == nType)
				if(g_lis_GPData[i0].nVisible == 1)
					return g_lis_GPData[i0].Tex2D_Pic;	
			
		}
		return g_lis_GPData[0].Tex2D_Pic;
	}

	/// <summary>
	/// Opens a link for every entry with nType in any slot, regardless of visibility or status.
	/// Platform 0 uses strLNK_GP, 2 uses strLNK_IOS, 4 uses strLNK_AMZ, and other values open
	/// nothing.
	/// </summary>
	public static void OpenURL_ADV(int nType, int nPlatformID ){
		for(int i0=0; i0 < g_lis_GPData.Count; i0++)
		{			
			if(g_lis_GPData[i0].nADVPos0 == nType || g_lis_GPData[i0].nADVPos1 == nType || g_lis_GPData[i0].nADVPos2 == nType)		
			{
				switch(nPlatformID)
				{
				case 0:Application.OpenURL(g_lis_GPData[i0].strLNK_GP);break;
				case 2:Application.OpenURL(g_lis_GPData[i0].strLNK_IOS);break;
				case 4:Application.OpenURL(g_lis_GPData[i0].strLNK_AMZ);break;
						
				}
			}
			
		}
	}

	public class	clsGPData
	{
		//////////////////////
		// server data
		//////////////////////
		public int		nVisible;
		public int		nID;
	
		public int		nADVPos0;
		public int		nADVPos1;
		public int		nADVPos2;

		/// <summary>
		/// The server merge sets 1 or 11, the value is 3 or 13 while a coroutine runs, 8 after a
		/// download and 18 after a local load.
		/// </summary>
		public int		nStatus;

		public string	strPicName;			//  pic name at local	
		public string	strPicLNK;			// pic web link

		public string	strLNK_GP;
		public string	strLNK_IOS;
		public string	strLNK_AMZ;
		//////////////////////
		// local data 
		//////////////////////
		public	Texture2D	Tex2D_Pic;

		/// <summary>
		/// A request error changes nothing. On success the image is kept only when texelSize.x is
		/// positive; it is then written as strPicName.png if that path stays inside
		/// persistentDataPath, and status becomes 8.
		/// </summary>
		public IEnumerator IE_DownloadTexture ()
		{
			WWW www = new WWW(strPicLNK);
			yield return www;
			
			if(!string.IsNullOrEmpty (www.error))
			{
				
			}
			else
			{
				Texture2D TexTmp;
				
				TexTmp = new Texture2D(2, 2, TextureFormat.ARGB32, false);
				www.LoadImageIntoTexture (TexTmp);
				
				print("save texture 0");
				
				if(TexTmp.texelSize.x > 0.0f)
				{
					print("save texture 1");
					
					Tex2D_Pic = TexTmp;
					
					if(IsInsidePicFolder(strPicName))
						File.WriteAllBytes(Application.persistentDataPath +"/"+ strPicName+".png", Tex2D_Pic .EncodeToPNG ());
					
					nStatus = 8;
					
					g_b_req_UI_Update = true;
					g_b_req_Save= true;
					
				}
				
			}
		}

		/// <summary>
		/// Reads the PNG through a file URL. A name outside the folder or a read error leaves the
		/// texture and status unchanged; success sets status 18 and requests a save.
		/// </summary>
		public IEnumerator IE_LoadLocalTexture()
		{
			if(!IsInsidePicFolder(strPicName))
				yield break;
			WWW www = new WWW("file:///"+Application.persistentDataPath +"/"+ strPicName+".png");
			print("file:///"+Application.persistentDataPath +"/"+ strPicName+".png");
			yield return www;
			
			if(!string.IsNullOrEmpty (www.error))
			{
				
			}
			else
			{
			
				
				Texture2D TexTmp = new Texture2D(2, 2, TextureFormat.ARGB32, false);
				www.LoadImageIntoTexture (TexTmp);
				
				
				Tex2D_Pic = TexTmp;
				
				nStatus = 18;

				print("Load local image");

				g_b_req_UI_Update = true;
				g_b_req_Save= true;
				
			}
		}
	}

}
