/// <summary>
/// Numeric tuning values for lookahead, line changes, penalties and intersection distances. Because
/// each is const, the compiler copies its value into any code that reads it. Because the class is
/// internal, the values stay inside this assembly.
/// </summary>
internal static class Constants
{
    public const float lookaheadTime = 16f;

    public const float lookaheadDistance = 25f;

    public const float maxDistanceToLineChangePoint = 28f;

    public const float maxDistanceToParallelConnection = 48f;

    public const float maximumAngleBetweenConnectionsForLineChangePoint = 0.3926991f;

    public const int defaultLineChangeIntervalDictionaryCapacity = 16;

    public const float lineChangePenalty = 1536f;

    public const float lineChangeBeforeTrafficLightPenalty = 6144f;

    public const float maxRatioForVoluntaryLineChange = 1.25f;

    public const float maxRatioForEnforcedLineChange = 2f;

    public const float vehicleOnRoutePenalty = 48f;

    public const float minimumLineChangeLength = 192f;

    public const float breakPointBeforeForcedLineChange = 48f;

    public const float intersectionLookaheadDistance = 384f;
}
