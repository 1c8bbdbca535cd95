/*
 * Shows a fixed gold amount on a button, requests an incentivized ad when pressed, and grants the
 * gold when the ad's completion event fires; it listens for that event only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using GM.Plugins.RewardSpin;

public class EarnButton : MonoBehaviour {

    public Text rewardText;
    public int reward;

    private void OnEnable()
    {
        MIBEVO_Show.IncentivizedComplited += GiveReward;
    }
    private void Start () {
        rewardText.text = reward.ToString();
    }

    [ContextMenu("EarnButtonHandler")]
    public void EarnButtonHandler()
    {
        MIBEVO_Show.Instance.ShowIncentivized();
    }

    [ContextMenu("GiveReward")]
    private void GiveReward()
    {
        /** если колесо куртиться не дбавлять а то двойнй прайс*/
        var rewardui = FindObjectOfType<RewardSpinUIHandler>();

        // The gold is skipped whenever any RewardSpinUIHandler exists in the scene.
        if (rewardui == null)
        {
            PlayerData.AddGold(reward);
        }
    }

    private void OnDisable()
    {
        MIBEVO_Show.IncentivizedComplited -= GiveReward;
    }


}
