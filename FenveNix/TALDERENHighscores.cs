/// <summary>
/// Holds string keys for level high scores, grouped by game in the comments. Field names follow
/// LEVEL_&lt;level&gt;_&lt;entry&gt;_HIGHSCORE, but the values don't share one pattern: some use
/// "lvlNhigh", others "levelNeMhigh", and LEVEL_5_1 uses "level5high". Code looking up a score has
/// to use the field rather than build the key from the name. Every field is public static and not
/// readonly, so a reassignment anywhere changes the key for all readers. The keys must stay
/// distinct, or two fields would name the same score.
/// </summary>
public static class TALDERENHighscores 
{   
    //GEC 2
    //LEVELS

    //ASTEROID GAME
    public static string LEVEL_1_1_HIGHSCORE = "lvl1high";

    //WORLD PC GAME
    public static string LEVEL_2_1_HIGHSCORE = "lvl2high";
    
    //KILL THE CIRCLE GAME
    public static string LEVEL_3_1_HIGHSCORE = "lvl3high";

    //SCORE MONEY GAME
    public static string LEVEL_4_1_HIGHSCORE = "lvl4high";

    //WORLD PC
    public static string LEVEL_6_1_HIGHSCORE = "lvl6high";


    //ADS 
    public static string LEVEL_1_2_HIGHSCORE = "level1e2high";
    public static string LEVEL_2_2_HIGHSCORE = "level2e2high";
    public static string LEVEL_3_2_HIGHSCORE = "level3e2high";
    public static string LEVEL_4_2_HIGHSCORE = "level4e2high";
    public static string LEVEL_5_2_HIGHSCORE = "level5e2high";
    public static string LEVEL_6_2_HIGHSCORE = "level6e2high";
    public static string LEVEL_7_1_HIGHSCORE = "level7e1high";
    public static string LEVEL_7_2_HIGHSCORE = "level7e2high";
    

    //GLACHIAN

    public static string LEVEL_6_3_HIGHSCORE = "level6e3high";

    //CLOUDS
    public static string LEVEL_5_3_HIGHSCORE = "level5e3high";
    public static string LEVEL_5_1_HIGHSCORE = "level5high";

    //COMING SOON

    public static string LEVEL_8_1_HIGHSCORE = "level8e1high";
    public static string LEVEL_8_2_HIGHSCORE = "level8e2high";

    public static string LEVEL_9_1_HIGHSCORE = "level9e1high";
    public static string LEVEL_9_2_HIGHSCORE = "level9e2high";
    
    public static string LEVEL_10_1_HIGHSCORE = "level10e1high";
    public static string LEVEL_10_2_HIGHSCORE = "level10e2high";


    public static string LEVEL_11_1_HIGHSCORE = "level11e1high";
    public static string LEVEL_11_2_HIGHSCORE = "level11e2high";
    public static string LEVEL_11_3_HIGHSCORE = "level11e3high";

    
}
