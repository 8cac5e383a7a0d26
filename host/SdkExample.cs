// The example of the SDK calls no part of the app makes (achievements, highscores, products): a game's part and no
// more, keys bound to the calls for the logged-in user. Started by the host with the scene name SdkExample (README).
using LANMERIA;
using LANMERIA.Users;
using UnityEngine;

namespace FenveNix.Host
{
    internal class SdkExample : MonoBehaviour
    {
        /// <summary>Aliases of the server's game data (stubs/server/game.json).</summary>
        private const string Achievement = "qudotutorial", Highscore = "lvl1high", Product = "extraslot";

        private long _score;

        private void Start() =>
            Debug.Log("SDK example: A gives the achievement '" + Achievement + "', H submits a highscore to '" + Highscore + "', P buys the product '" + Product + "'");

        private void Update()
        {
            TALDERENUser user = TALDEREN.GetActiveUserSession();
            if (user == null)
            {
                if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.H) || Input.GetKeyDown(KeyCode.P))
                    Debug.Log("SDK example: log in first (the login button)");
                return;
            }

            if (Input.GetKeyDown(KeyCode.A))
                user.GiveAchievement(Achievement, (ok, reward) => Debug.Log("SDK example: achievement " + (ok ? "given, reward " + reward : "not given")));
            if (Input.GetKeyDown(KeyCode.H))
                user.SubmitHighscore(Highscore, _score += 100, (ok, score) => Debug.Log("SDK example: highscore " + (ok ? "queued, score " + score : "refused")));
            if (Input.GetKeyDown(KeyCode.P))
                user.BuyProduct(Product, ok => Debug.Log("SDK example: product " + (ok ? "bought" : "not bought")));
        }
    }
}
