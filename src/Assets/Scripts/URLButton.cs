using UnityEngine;


public class URLButton : MonoBehaviour
{
	private string bundle;
	private string companyName;
	

	void Awake()
	{
		bundle = Application.bundleIdentifier;
	}

	void SetCompanyName() 
	{
		switch (bundle.Substring (0, 15)) 
		{
		case "com.evrotro":
			companyName = "Sample+Publisher+One";
			break;
		case "com.sellatia":
			companyName = "Sample+Publisher+Two";
			break;
		case "com.zalteza":
			companyName = "Sample+Publisher+Three";
			break;
		case "com.renvezo":
			companyName = "Sample+Publisher+Four";
			break;
		case "com.bridavan":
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
