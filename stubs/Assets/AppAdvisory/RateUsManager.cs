// Stand-in for AppAdvisory's rate-us prompt (an asset-store package): prints the prompt.
namespace AppAdvisory.VSRATE
{
    public static class RateUsManager
    {
        public static void ShowRateUsMessage()
        {
            System.Console.WriteLine("[rate us] Do you like this game? Rate it in the store.");
        }
    }
}
