/*
 * Enumerations for progression status, resource flow direction and gender, each with Undefined as
 * its first and default value.
 */
namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Undefined,
        Start,
        Complete,
        Fail
    }

    public enum GAResourceFlowType
    {
        Undefined,
        Source,
        Sink
    }

    public enum GAGender
    {
        Undefined,
        male,
        female
    }
}
