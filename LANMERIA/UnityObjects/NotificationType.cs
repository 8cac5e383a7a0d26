/*
 * Lists notification kinds; NORMAL is the zero default, and warnings come in four numbered
 * variants.
 */
namespace LANMERIA.UnityObjects
{
    public enum NotificationType
    {
        NORMAL,
        ACHIEVEMENT,
        HIGHSCORE,
        SPENT,
        EARNED,
        WARNING_1,
        WARNING_2,
        WARNING_3,
        WARNING_4,
        WALLET
    }
}
