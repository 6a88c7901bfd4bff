public static class STAnalyticsEventExtensions
{
    public static void Add(this STAnalyticsEvent item, string key, string xAxisLabelPrefix, int value, int threshold)
    {
        // Above threshold is capped; 7 of 50 gives "Sleep_007", 50 or more gives "Sleep_050+".
        if (value > threshold)
        {
            value = threshold;
        }

        var xAxisLabel = string.Format("{0}_{1:000}{2}", xAxisLabelPrefix, value, (value >= threshold) ? "+" : string.Empty);
        item.Add(key, xAxisLabel);
    }
}
