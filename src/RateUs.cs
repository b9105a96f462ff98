/// <summary>
/// Whether the rate-us prompt is due: never after the player has rated, at most once a day.
/// </summary>
public class RateUs
{
    private const int MaxShowPerDay = 1;
    private static RateUs instance;

    public static RateUs Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RateUs();
            }
            return instance;
        }
    }

    public bool ShouldShowRateUs()
    {
        return !GameDataManager.Instance.IsAssessOver &&
            GameDataManager.Instance.TodayShowRateCount < MaxShowPerDay;
    }
}
