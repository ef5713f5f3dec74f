/*
 * Fills a leaderboard panel from two server requests: first the top list, then the local player's
 * own place. Labels come either from a flat Text array or from MultiPlace rows of three Texts,
 * chosen by useMulti, and the two editor context-menu commands fill these from the children of
 * parent. Every Show first resets labels to bare numbers, then ShowCoroutine overwrites them when
 * the replies arrive, while yourPlace reports progress and errors. Request URLs come from the
 * LeaderBoard singleton, which must exist before Show runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

namespace GameCore.LeaderBoard
{
    public class BestPlayers : MonoBehaviour
    {
        //ref
        public Text[] places;
        public bool useMulti = false;
        /// <summary>
        /// Used instead of places when useMulti is true; each entry is one row with separate
        /// position, name and score labels.
        /// </summary>
        public List<MultiPlace> multiPlaces;
        public Text yourPlace;
        public GameObject parent;

        //vals
        public int countPlaces = 10;
        public bool useSpawn = true;

        [System.Serializable]
        public class MultiPlace
        {
            public Text position;
            public Text name;
            public Text score;

            public MultiPlace(Text position,Text name,Text score)
            {
                this.position = position;
                this.name = name;
                this.score = score;
            }

            public void SetText(string position, string name, string score)
            {
                this.position.text = position;
                this.name.text = name;
                this.score.text = score;
            }
        }

        [ContextMenu("ParseChilds")]
        public void ParseChilds()
        {
            // Collects every Text under parent in hierarchy order, so the order of children
            // decides which label becomes place 1.
            places = parent.GetComponentsInChildren<Text>();
        }

        [ContextMenu("ParseMultiChilds")]
        public void ParseMultiChilds()
        {
            multiPlaces = new List<MultiPlace>();
            // GetComponentsInChildren also returns parent itself and deeper descendants; the
            // backward loop keeps only direct children, and runs backwards so RemoveAt never
            // shifts indices still to be visited.
            List<Transform> l = new List<Transform>(parent.GetComponentsInChildren<Transform>());
            for (int i = l.Count - 1; i >= 0; i--)
            {
                if (l[i].parent != parent.transform)
                {
                    l.RemoveAt(i);
                }
            }
            for (int i = 0; i < l.Count; i++)
            {
                Text[] t = l[i].GetComponentsInChildren<Text>();
                // Only children holding exactly three Text labels become rows, read in order as
                // position, name, score.
                if (t.Length == 3)
                {
                    multiPlaces.Add(new MultiPlace(t[0], t[1], t[2]));
                }
            }
            // The logged number counts direct children, which can exceed the rows actually added.
            Debug.Log(string.Format("Added {0} elements!",l.Count));
        }

        void Start()
        {
            InitPlaces();
        }

        void OnEnable()
        {
            Show();
        }

        private void InitPlaces()
        {
            if (useMulti)
            {
                if (multiPlaces.Count > 0)
                {
                    for (int i = 0; i < multiPlaces.Count; i++)
                    {
                        // Resets each row to its number, e.g. "3.", with empty name and score, so
                        // old results are not shown while waiting.
                        multiPlaces[i].SetText((i + 1) + ".",string.Empty,string.Empty);
                    }
                }
            }
            else
            {
                if (places.Length > 0)
                {
                    for (int i = 0; i < places.Length; i++)
                    {
                        places[i].text = (i + 1) + ".";
                    }
                }
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);

            InitPlaces();

            yourPlace.text = "Connecting to server";
            StartCoroutine(ShowCoroutine());
        }

        public IEnumerator ShowCoroutine()
        {
            if(LeaderBoard.instance.debugLog)
                Debug.Log("ShowCoroutine");

            WWW www = new WWW(LeaderBoard.instance.GetURL("top10"));
            yield return www;

            string text = www.text;

            if (!string.IsNullOrEmpty(www.error))
            {
                yourPlace.text = "Connection problem";
                www.Dispose();
                yield break;
            }

            www.Dispose();

            string[] bests = text.Split('\n');

            if (useMulti)
            {
                // Stops at whichever runs out first, reply lines or rows; extra lines are ignored
                // and extra rows keep their bare numbers.
                for (int p = 0; p < bests.Length && p < multiPlaces.Count; p++)
                {
                    string[] bestP = bests[p].Split(';');

                    multiPlaces[p].SetText((p + 1) + ".", bestP[0], bestP.Length > 1 ? bestP[1] : string.Empty);
                }
            }
            else
            {
                for (int p = 0; p < bests.Length && p < places.Length; p++)
                {
                    string[] bestP = bests[p].Split(';');

                    // Each reply line is "name;score": the line "name;1500" at index 2 becomes "3.
                    // name", two tabs, then 1500; a line without ';' shows only the name.
                    places[p].text = (p + 1) + ". " + bestP[0] + "\t\t";
                    if (bestP.Length > 1)
                    {
                        places[p].text += bestP[1];
                    }
                }
            }

            string name = PlayerPrefs.GetString("Nickname");

            // Asks for the place of the stored nickname; the reply is read as "place;score".
            www = new WWW(LeaderBoard.instance.GetURL("rating", new string[,] { { "name", name } }));
            yield return www;

            text = www.text;

            if (!string.IsNullOrEmpty(www.error))
            {
                yourPlace.text = "Connection problem";
                www.Dispose();
                yield break;
            }

            www.Dispose();

            string[] yourRes = text.Split(';');

            // Fewer than two fields, including an empty reply, is shown as a server error rather
            // than a connection problem.
            if (yourRes.Length < 2)
            {
                yourPlace.text = "Server error";
            }
            else
            {
                yourPlace.text = yourRes[0] + ". " + name + "\t\t";
                yourPlace.text += yourRes[1];
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
