// Stand-in for the reward spin wheel plug-in: the wheel's component, looked for by EarnButton.
namespace GM.Plugins.RewardSpin
{
    public class RewardSpinUIHandler : UnityEngine.MonoBehaviour
    {
    }
}
