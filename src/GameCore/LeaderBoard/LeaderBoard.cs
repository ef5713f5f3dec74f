/*
 * Client for a remote leaderboard, kept as one persistent object reached through the static
 * instance field. It builds request URLs from an action, gameKey and escaped arguments, and uses
 * them for nickname creation and renaming, score reporting and reading, and gathering other player
 * names into players. Every request runs as a coroutine on this object; on a network error the
 * name paths fall back to NickDB or keep the old name. The nickname is stored in PlayerPrefs under
 * "Nickname", and myName mirrors it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

namespace GameCore.LeaderBoard
{
    public class LeaderBoard : MonoBehaviour, UserNameValidator
    {
        //Debug log
        public bool debugLog = false;

        //main vals
        public static LeaderBoard instance;

        //settings
        public const string url = "http://analytics.example/multiplayer/multiLeaderboard.php?action=";
        /// <summary>
        /// Sent as the game parameter of every request.
        /// </summary>
        public string gameKey = "Test";

        //instancevals
        public string myName;
        /// <summary>
        /// Filled by both player searches, which clear it first; GetRandomName draws from it.
        /// </summary>
        public List<string> players;

        /// <summary>
        /// Last score read from the server; SetScore compares against it, and it is re-read after
        /// every report.
        /// </summary>
        public int myScore;

        //Refs
        public NickDB nickDB;
        public Text lblCaution;
        public NickInputField nick;

        public UnityEvent onPlayerSearched;

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
                // Only the first instance survives scene loads; any later copy destroys itself, so
                // instance stays unique.
                DontDestroyOnLoad(gameObject);
                InitNames();
            }
            else
            {
                Destroy(gameObject);
            }
        }

        private void InitNames()
        {
            myName = PlayerPrefs.GetString("Nickname", string.Empty);
            nick.SetVal(PlayerPrefs.GetString("Nickname", string.Empty));
            if (lblCaution)
            {
                lblCaution.gameObject.SetActive(false);
            }
            // With no stored nickname a name is generated in the background, and myName stays
            // empty until its reply arrives.
            if (PlayerPrefs.GetString("Nickname", string.Empty) == string.Empty)
            {
                StartCoroutine(GenerateName());
            }
            //get score
            StartCoroutine(GetScoreCoroutine(myName, (newScore) =>
            {
                // The fetch uses the name read above, so on a first run it asks with an empty
                // name.
                myScore = newScore;
            }));
        }

        //URL
        public string GetURL(string action, string[,] args = null)
        {
            // For example GetURL("rating", {{"name","A B"}}) with gameKey Test gives the base
            // address followed by rating&game=Test&name=A%20B.
            string a = string.Format("{0}{1}&game={2}", url, action, gameKey);
            return string.Format(a + "{0}", GetArgs(args));
        }

        private string GetArgs(string[,] args = null)
        {
            string res = string.Empty;
            if (args != null && args.Length > 0)
            {
                for (int i = 0; i < args.GetLength(0); i++)
                {
                    // GetLength(0) is the number of pairs; keys are inserted as given, values are
                    // escaped with Uri.EscapeDataString, and a null value becomes an empty
                    // parameter.
                    res += string.Format("&{0}={1}", args[i,0], System.Uri.EscapeDataString(args[i,1] ?? string.Empty));
                }
            }
            return res;
        }

        //create name
        public IEnumerator GenerateName()
        {
            if (debugLog)
            {
                Debug.Log("Generating name");
            }
            string name = "Player" + UnityEngine.Random.Range(1000, 100000);
            WWW www = new WWW(string.Format("{0}user&game={1}&name={2}", url, gameKey, name));
            yield return www;
            // The server's reply is taken as the assigned name, so it may differ from the
            // candidate; on a network error a local nickname is used instead.
            name = www.text;
            if (!string.IsNullOrEmpty(www.error))
            {
                name = nickDB.GetRandomNick();
            }
            www.Dispose();
            // The field shows the name cut to its maxChars, while PlayerPrefs keeps the full name,
            // so later runs skip generation.
            nick.SetVal(name);
            PlayerPrefs.SetString("Nickname", name);
            myName = name;
        }

        //renameFunc
        public void Validate(NickInputField nif, System.Action onFinish)
        {
            if (debugLog)
            {
                Debug.Log("Renaming");
            }
            // A null field means there is nothing to validate; each early return still calls
            // onFinish so the caller is released.
            if (nif == null)
            {
                if (onFinish != null)
                {
                    onFinish();
                }
                return;
            }

            string oldName = PlayerPrefs.GetString("Nickname");

            // An empty stored nickname means none has been saved yet, so the rename is refused
            // with a network message.
            if (oldName == string.Empty)
            {
                lblCaution.gameObject.SetActive(true);
                lblCaution.text = "Network problem";

                if (onFinish != null)
                {
                    onFinish();
                }
                return;
            }

            string newName = nif.value;
            // An unchanged name needs no request.
            if (newName == oldName)
            {
                if (lblCaution)
                {
                    lblCaution.gameObject.SetActive(false);
                }

                if (onFinish != null)
                {
                    onFinish();
                }
                return;
            }

            if (lblCaution)
            {
                lblCaution.gameObject.SetActive(true);
                lblCaution.text = "Check name";
            }

            StartCoroutine(ValidateCoroutine(nif,onFinish));
        }

        public IEnumerator ValidateCoroutine(NickInputField inp, System.Action onFinish)
        {
            string oldName = PlayerPrefs.GetString("Nickname");
            string newName = inp.value;

            // The server replies with the name it actually stored, which differs from new_name
            // when that name is taken.
            WWW www = new WWW(GetURL("change_name", new string[,] { { "old_name", oldName }, { "new_name", newName } }));
            yield return www;

            string resultName = www.text;
            // A failed request changes nothing: the old name stays.
            bool failed = !string.IsNullOrEmpty(www.error);
            if (failed)
            {
                resultName = oldName;
            }
            if (debugLog)
            {
                Debug.Log("resultName = " + resultName);
            }

            www.Dispose();
            // For example asking for Alpha and getting Alpha7 puts Alpha7 in the field and
            // explains the change; on a failure the field reverts to the old name.
            if (resultName != newName)
            {
                inp.SetVal(resultName);

                if (lblCaution)
                {
                    lblCaution.gameObject.SetActive(true);
                    lblCaution.text = failed ? "Network problem" : "Name " + newName + " exists. Name changed to " + resultName;
                }
            }
            else
            {
                if (lblCaution)
                {
                    lblCaution.gameObject.SetActive(false);
                }
            }

            PlayerPrefs.SetString("Nickname", resultName);
            myName = resultName;

            if (onFinish != null)
            {
                onFinish();
            }
        }

        //Random players
        public void FindRandomPlayers()
        {
            StartCoroutine(SearchingRandomPlayers(30));
        }

        public string GetRandomName(bool remove = true)
        {
            // Precondition: players must not be empty. With remove true, an entry cannot be
            // returned again until the list is refilled.
            int index = UnityEngine.Random.Range(0, players.Count);
            string n = players[index];
            if (remove)
            {
                players.RemoveAt(index);
            }
            return n;
        }

        /// <summary>
        /// Searching other players
        /// </summary>
        /// <param name="n">limit count</param>
        /// <param name="onFound">callback</param>
        public void SearchOtherPlayers(int n, System.Action<int> onFound, Vector2 delayRange)
        {
            StartCoroutine(SearchingOtherPlayers(n, onFound, delayRange));
        }

        /// <summary>
        /// Gathers exactly n names, one per pass, reporting the running total through onFound after
        /// each.
        /// </summary>
        IEnumerator SearchingOtherPlayers(int n, System.Action<int> onFound, Vector2 delayRange)
        {

            if (players == null)
            {
                players = new List<string>();
            }
            else
            {
                players.Clear();
            }


            string name = PlayerPrefs.GetString("Nickname");

            // This rating request only checks that the server answers; its text is unused, and an
            // error switches the whole search to local names.
            WWW www = new WWW(GetURL("rating", new string[,] { { "name", name } }));
            yield return www;

            string text = www.text;

            bool useLocalDB = false;

            if (!string.IsNullOrEmpty(www.error))
            {
                useLocalDB = true;
            }

            www.Dispose();

            // Once a rand_name request fails, useLocalDB stays true and the remaining names come
            // from NickDB without further requests.
            while (n > 0)
            {
                if (useLocalDB)
                {
                    name = nickDB.GetRandomNick();
                }
                else
                {
                    www = new WWW(GetURL("rand_name"));
                    yield return www;

                    text = www.text;

                    if (!string.IsNullOrEmpty(www.error))
                    {
                        useLocalDB = true;
                    }

                    www.Dispose();

                    if (useLocalDB)
                    {
                        name = nickDB.GetRandomNick();
                    }
                    else
                    {
                        string[] res = text.Split(';');

                        // Only the first ';'-separated field of the reply is kept; duplicates are
                        // not filtered.
                        name = res[0];
                    }
                }

                players.Add(name);
                --n;

                if (onFound != null)
                {
                    onFound(players.Count);
                }
            }
        }

        IEnumerator SearchingRandomPlayers(int count)
        {
            if (players == null)
            {
                players = new List<string>();
            }
            else
            {
                players.Clear();
            }

            string playerName = PlayerPrefs.GetString("Nickname");

            // One request asks for count names at once; the reply is read as lines beginning
            // "name;".
            WWW www = new WWW(GetURL("rand_name", new string[,] { { "name", playerName},{ "count", count.ToString() }}));
            yield return www;

            string text = www.text;

            bool useLocalDB = false;

            if (!string.IsNullOrEmpty(www.error))
            {
                useLocalDB = true;
            }

            www.Dispose();

            List<string> all = new List<string>(text.Split('\n'));

            string name = string.Empty;

            // Every pass uses up one of count even when a line's name is empty and skipped, so the
            // list can end shorter than count; it also stops when the lines run out.
            while (count > 0)
            {
                --count;
                if (string.IsNullOrEmpty(text))
                {
                    all.Remove(text);
                }
                if (useLocalDB)
                {
                    name = nickDB.GetRandomNick();
                    players.Add(name);
                }
                else
                {
                    if (all.Count == 0)
                    {
                        break;
                    }
                    text = all[0];
                    string[] res = text.Split(';');
                    name = res[0];
                    all.RemoveAt(0);
                    if (string.IsNullOrEmpty(name))
                    {
                        continue;
                    }
                    players.Add(name);
                }
            }
        }

        //Scores

        //Отчитывает для всех новых юзеров неопубликованные очки
        public void ReportUnreportedScore()
        {
            // The pending score is sent only if it is positive and a nickname is stored.
            int s = PlayerPrefs.GetInt("UnreportedScore",0);
            if (s > 0 && !string.IsNullOrEmpty(PlayerPrefs.GetString("Nickname", string.Empty)))
            {
                ReportScore(PlayerPrefs.GetString("Nickname", string.Empty), s, new System.Action<bool>((b) =>
                {
                    if (b)
                    {
                        if (debugLog) {
                            Debug.Log("OK");
                        }
                        // Subtracts only the amount sent, clamped at zero, so points added during
                        // the request stay pending: 50 sent while the stored value rose to 70
                        // leaves 20.
                        s = PlayerPrefs.GetInt("UnreportedScore", 0) - s;
                        if (s < 0)
                        {
                            s = 0;
                        }
                        PlayerPrefs.SetInt("UnreportedScore", s);
                    }
                    else
                    {
                        Debug.Log("Error");
                    }
                }));
            }
        }
        public void AddScore(int count)
        {
            ReportScore(myName, count, null);
        }

        public void SetScore(int count)
        {
            // Only a result above the cached myScore is sent, using the set_score action instead
            // of add_score.
            if (count > myScore)
            {
                ReportScore(myName, count, null, true);
            }
        }

        public void ReportScore(string name, int p, System.Action<bool> onReport, bool isSet = false)
        {
            if (debugLog)
            {
                Debug.Log("Report " + p + " score for " + name);
            }
            StartCoroutine(ReportScoreCoroutine(name, p, onReport, isSet));
        }

        IEnumerator ReportScoreCoroutine(string name, int p, System.Action<bool> onReport, bool isSet = false)
        {
            WWW www = new WWW(GetURL((isSet) ? "set_score" : "add_score", new string[,] {{ "name", name}, { "count", p.ToString()}}));
            yield return www;
            if (onReport != null)
            {
                // Success needs both no network error and a reply of exactly "0"; anything else
                // reports false.
                if (string.IsNullOrEmpty(www.error) && www.text.Equals("0"))
                {
                    onReport(true);
                }
                else
                {
                    onReport(false);
                }
            }
            // The refresh is for myName, not for the name just reported.
            StartCoroutine(GetScoreCoroutine(myName, (newScore) =>
            {
                myScore = newScore;
            }));
            www.Dispose();
        }

        //GetScore
        IEnumerator GetScoreCoroutine(string name, System.Action<int> onReport)
        {
            WWW www = new WWW(GetURL("get_score", new string[,] { {"name",name } }));
            yield return www;
            if (onReport != null)
            {
                int res = 0;
                // A non-integer reply leaves res at 0, and a network error also reports 0, so
                // myScore becomes 0 after a failed read.
                int.TryParse(www.text, out res);
                if (string.IsNullOrEmpty(www.error))
                {
                    onReport(res);
                }
                else
                {
                    onReport(0);
                }
            }
            www.Dispose();
        }

    }
}
