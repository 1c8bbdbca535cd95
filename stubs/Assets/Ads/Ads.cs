// Stand-in for the ad SDKs (rewarded and interstitial ads): no ad service here, each says what it would show.
using System;

public class MIBEVO_Show
{
    public static MIBEVO_Show Instance { get; } = new MIBEVO_Show();
    public static bool IncentivizedAvailable => true;
    public static Action IncentivizedComplited;

    /** Runs a rewarded ad and reports it complete. */
    public void ShowIncentivized()
    {
        Console.WriteLine("[ad] rewarded ad shown");
        IncentivizedComplited?.Invoke();
    }
}

public class GMHZ_Show
{
    public static GMHZ_Show Instance { get; } = new GMHZ_Show();

    public void ShowNow()
    {
        Console.WriteLine("[ad] interstitial shown");
    }
}
