/*
 * Main-menu flow: it reports any leftover score on start, and on Play it hides the menu, loads
 * scene 1 in the background and holds its activation until LeaderBoard has gathered 15 other
 * player names, updating a counter label as each name arrives.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameCore.LeaderBoard
{
    public class FirstScene : MonoBehaviour
    {
        public GameObject pnlLoading;
        public GameObject pnlMain;
        public GameObject pnlBests;

        public Text lblSearching;

        private AsyncOperation ao;

        void Start()
        {
            LeaderBoard.instance.ReportUnreportedScore();
        }

        public void Play()
        {
            pnlMain.SetActive(false);
            pnlBests.SetActive(false);
            pnlLoading.SetActive(true);

            ao = Application.LoadLevelAsync(1);
            ao.allowSceneActivation = false;

            lblSearching.text = "Waiting for other players... \t\t1/16";

            LeaderBoard.instance.SearchOtherPlayers(15,OnFoundNewPlayer,new Vector2(0.3f,1.0f));
        }

        private void OnFoundNewPlayer(int c)
        {
            Debug.Log("Found " + c + "/16");
            lblSearching.text = "Waiting for other players... \t\t" + c + "/16";
            // c is the running count of names found, so the 15th name lets the held scene
            // activate.
            if (c >= 15)
            {
                ao.allowSceneActivation = true;
                lblSearching.text = "Starting";
            }
        }

        void OnLevelWasLoaded(int level)
        {
            pnlLoading.SetActive(false);
        }
    }
}
