/*
 * Shows an upgrade's stage as a row of indicators. Init must run before SetStage, because it pairs
 * each offStages entry with its first child as the lit version.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradePanel : MonoBehaviour
{
	public GameObject[] offStages;
	GameObject[] onStages;
	public Text stageText;
	public Text costText;
    public int curStage = 1;

    public void Init()
	{
		onStages = new GameObject[offStages.Length];
		for(int i=0;i< onStages.Length;i++)
		{
			onStages[i] = offStages[i].transform.GetChild(0).gameObject;
		}
	}

	public void SetStage(int stage)
	{
		curStage = stage;
		for (int i = 0; i < offStages.Length; i++)
		{
			// Lights the first stage indicators. Stage 3 turns on indices 0 to 2 and turns the
			// rest off.
			onStages[i].SetActive(i < stage);
		}

		// The label always reads out of 10, whatever the length of offStages.
		stageText.text = "Stage " + curStage.ToString() + "/10";
	}
	
	public void AddStage()
	{
		SetStage(curStage+1);
	}

	public void SetUpgradeCostText(string cost)
	{
		costText.text = cost;
	}

}
