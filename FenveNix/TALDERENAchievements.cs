/// <summary>
/// Holds string keys for achievements: one per level, plus a tutorial key. The fields are public
/// static and not readonly, so any code can reassign a key at run time, and every reader then sees
/// the new value.
/// </summary>
public static class TALDERENAchievements 
{
    //GEC2
    public static string INTERNET_OF_MONEY = "level1done";
    public static string THE_FIRST_FORK = "level2done";
    public static string PRIVACY_FOR_ALL = "level3done";
    public static string BANKS_FIRST_STEP = "level4done";
    public static string CLOUD_BY_EVERYONE = "level5done";
    public static string WEB_3_0_WORLD_PC = "level6done";
    public static string LEARNING_THE_BASICS = "qudotutorial";
    public static string GET_PAID_TO_SEE_ADS = "level7done";
    public static string COMING_SOON_1 = "level8done";
    public static string COMING_SOON_2 = "level9done";
    public static string COMING_SOON_3 = "level10done";
    public static string COMING_SOON_4 = "level11done";
    
}
