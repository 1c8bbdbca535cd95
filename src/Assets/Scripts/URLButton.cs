/*
 * Opens store pages from UI buttons: RateUs opens this app's page by its bundle identifier, and
 * FreeGamesBtn maps the bundle prefix to a publisher name and opens a publisher search.
 */
using UnityEngine;


public class URLButton : MonoBehaviour
{
	private string bundle;
	private string companyName;
	

	void Awake()
	{
		// The bundle is read once here, so both buttons rely on Awake having run.
		bundle = Application.bundleIdentifier;
	}

	void SetCompanyName() 
	{
		// Only the listed prefixes set companyName; for any other bundle it stays null, which
		// concatenates as an empty search term.
		switch (bundle) 
		{
		case var b when b.StartsWith("com.evrotro"):
			companyName = "Sample+Publisher+One";
			break;
		case var b when b.StartsWith("com.sellatia"):
			companyName = "Sample+Publisher+Two";
			break;
		case var b when b.StartsWith("com.zalteza"):
			companyName = "Sample+Publisher+Three";
			break;
		case var b when b.StartsWith("com.renvezo"):
			companyName = "Sample+Publisher+Four";
			break;
		case var b when b.StartsWith("com.bridavan"):
			companyName = "Sample+Publisher+Five";
			break;
		}
	}

    public void FreeGamesBtn()
    {
        SetCompanyName();

        if (Debug.isDebugBuild)
            Debug.Log(companyName);

        Application.OpenURL("market://search?q=pub:" + companyName);
    }

    public  void RateUs()
    {
	if (Debug.isDebugBuild)
            Debug.Log (bundle);

        Application.OpenURL("market://details?id="+bundle);
    }



}
