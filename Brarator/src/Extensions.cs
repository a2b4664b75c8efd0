/*
 * Turns each level filter choice into its button label. The bands match the ones QuestsFilter
 * tests, and any unlisted enum value throws EnumValueException.
 */
using NUtility.Shared;

public static class Extensions
{
    public static string GetButtonText(this QuestLevelFilter level)
    {
        switch (level)
        {
            case QuestLevelFilter.Any:
                return "Any Level";
            case QuestLevelFilter.Low:
                return "Level 1 to 8";
            case QuestLevelFilter.Mid:
                return "Level 9 to 15";
            case QuestLevelFilter.High:
                return "Level 16+";
            default:
                throw new EnumValueException();
        }
    }
}
