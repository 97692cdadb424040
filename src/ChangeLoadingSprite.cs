/*
 * Loads two loading-screen textures from Resources and, on start, shows one on the attached
 * RawImage according to the stored language preference.
 */
using UnityEngine;

public class ChangeLoadingSprite : MonoBehaviour
{
	private Texture img1;
	private Texture img2;

	void Awake()
	{
		img1 = Resources.Load("Texture/UI/bgloading01") as Texture;
		img2 = Resources.Load("Texture/UI/bgloading02") as Texture;
	}

	void Start () 
	{
		Debug.Log(PlayerPrefs.GetString("language", "chinese"));
		// Other stored language values leave the RawImage texture as it was.
		if(PlayerPrefs.GetString("language", "english") == "chinese")
		{
			GetComponent<UnityEngine.UI.RawImage>().texture = img1;
		}
		if(PlayerPrefs.GetString("language", "english") == "english")
		{
			GetComponent<UnityEngine.UI.RawImage>().texture = img2;
		}
	}

	void Update () 
	{
	
	}
}
