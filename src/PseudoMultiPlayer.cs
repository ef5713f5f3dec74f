/*
 * Keeps one persistent component that supplies the player's nickname and lists of opponents,
 * talking to a leaderboard web service through query-string requests and falling back to locally
 * made names when a request fails. Awake stores the instance and runs Init, which loads a name
 * list from a text asset, restores the saved nickname from PlayerPrefs or registers a new one. The
 * static entry points start their coroutines on that stored instance, so Awake must have run
 * before any of them is called. Name changes flow from Validate through ChangeName into
 * onNameChanged, whose Init handler saves the name to PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GameCore.LeaderBoard;

public class PseudoMultiPlayer : MonoBehaviour, UserNameValidator 
{
    /// <summary>
    /// Set by each Awake, so the most recently awakened component is the one all static calls use.
    /// </summary>
    static PseudoMultiPlayer instance;

    /// <summary>
    /// Shared name pool filled by ReadFromAsset and drawn from by GetRandomNick; an empty pool
    /// makes GetRandomNick always generate a name.
    /// </summary>
    static List<string> names = new List<string>();
    /// <summary>
    /// Sent as the game parameter on every request.
    /// </summary>
    public string gameKey = "Test";

    /// <summary>
    /// A value set in the inspector is kept by Init; only an empty value is replaced from
    /// PlayerPrefs or registration.
    /// </summary>
    public string myName;

    public const string url = "http://analytics.example/multiplayer/multiLeaderboard.php?action=";

    /// <summary>
    /// One name per line; blank lines are skipped.
    /// </summary>
    public TextAsset db;

    bool inited;

    /// <summary>
    /// Dereferenced without a null check in Init, so it must be assigned before Awake runs.
    /// </summary>
    public NickInputField nick;

    public System.Action<string> onNameChanged;

    public static PseudoMultiPlayer Instance()
    {
        return instance;
    }

	void Awake () 
    {
        instance = this;

        DontDestroyOnLoad(this);

        Init();
    }


    void Start () 
    {
	    
	}

    void Init()
    {
        if(db != null )
            ReadFromAsset(db);

        // Subscribed before any registration starts, so a name returned by Register is saved too.
        onNameChanged += s =>
            {
                PlayerPrefs.SetString("PMPNickName", s);
            };

        if (string.IsNullOrEmpty(myName))
        {
            myName = PlayerPrefs.GetString("PMPNickName", string.Empty);
        }

        nick.SetVal(myName);
        
        // Still empty after the PlayerPrefs lookup means a first run, so a name is requested from
        // the server.
        if (string.IsNullOrEmpty(myName))
        {
            nick.lblCaution.text = "Please wait...";
            nick.lblCaution.gameObject.SetActive(true);
            // Random.Range with ints excludes the upper bound, giving Player1000 to Player99999 as
            // the requested name.
            Register("Player" + Random.Range(1000, 100000), s =>
                {
                    nick.SetVal(s);
                    nick.lblCaution.gameObject.SetActive(false);

                    myName = s;
                    if (onNameChanged != null) onNameChanged(myName);
                });
        }

        inited = true;
    }

    /// <summary>
    /// Each non-blank line becomes one trimmed entry. Returns the number of lines read.
    /// </summary>
    int ReadFromAsset(TextAsset asset)
    {
        names.Clear();

        string[] lines = asset.text.Split('\n');
        if (lines.Length < 1)
            return 0;

        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].Trim() != string.Empty)
                names.Add(lines[i].Trim());
        }

        return lines.Length;
    }

    static string Generate()
    {
        string cons = "bcdfghjklmnpqrstvwxz";
        string voc = "aeiouy";

        string[] sets = { voc, cons };

        string nick = string.Empty;

        // Length is 4 to 8 letters, because the upper bound is exclusive.
        int length = Random.Range(4, 9);
        // The starting set is random and then alternates, so a length of 5 gives either
        // vowel-consonant-vowel-consonant-vowel or consonant-vowel-consonant-vowel-consonant.
        int setIndex = Random.Range(0, sets.Length);
        for (int i = 0; i < length; i++)
        {
            nick += sets[setIndex][Random.Range(0, sets[setIndex].Length)];
            //next
            setIndex = (setIndex + 1) % sets.Length;
        }

        // About 80 percent of names get a capital first letter.
        if(Random.Range(0, 100) < 80)
            nick = nick.ToUpper()[0] + nick.Substring(1);

        return nick;
    }

    static string GetRandomNick()
    {
        string newName = string.Empty;
        string badEndings = "aeiy";
        // A name is generated when the pool is empty and otherwise in 5 of 20 cases (25 percent),
        // then gets a 0 to 9999 number suffix 10 percent of the time.
        if (names.Count == 0 || Random.Range(0, 20) < 5)
        {
            newName = Generate();
            if (Random.Range(0, 100) < 10)
                newName += Random.Range(0, 10000);
            
        }
        else 
        {
            int index = Random.Range(0, names.Count);

            // Up to ten redraws are made to avoid a name ending in a, e, i or y; after ten the
            // last draw is kept whatever its ending. Entries are never empty since ReadFromAsset
            // skips blank lines, so the last-character index is valid.
            for (int i = 0; i < 10; i++)
            {
                if (badEndings.Contains(names[index][names[index].Length - 1].ToString()))
                    index = Random.Range(0, names.Count);
                else
                    break;
            }

            newName = names[index];
            if (Random.Range(0, 100) < 25)
                newName += Random.Range(0, 10000);
        }

        // In 1 of 20 cases any name above is replaced by Player plus a number from 0 to 999999.
        if (Random.Range(0, 20) == 5)
            newName = "Player" + Random.Range(0, 1000000);

        return newName;
    }

    static bool IsContain(string n)
    {
        return names.Contains(n);
    }

    public static void Register(string userName, System.Action<string> onFinish)
    {
        instance.StartCoroutine(RegisterCoroutine(userName, onFinish));
    }

    static IEnumerator RegisterCoroutine(string userName, System.Action<string> onFinish)
    {
        string name = userName;

        WWW www = new WWW(string.Format("{0}user&game={1}&name={2}", url, instance.gameKey, name));

        // The response body is taken as the registered name; on a request error a local random
        // nick is used instead, so onFinish still gets a name.
        yield return www;

        name = www.text;
        if(!string.IsNullOrEmpty(www.error))
        {
            name = GetRandomNick();
        }
        www.Dispose();

        if (onFinish != null) onFinish(name);
    }

    public static void ChangeName(string oldName, string newName, System.Action<string> onFinish)
    {
        instance.StartCoroutine(ChangeNameCoroutine(oldName, newName, onFinish));
    }

    static IEnumerator ChangeNameCoroutine(string oldName, string newName, System.Action<string> onFinish)
    {
        WWW www = new WWW(GetURL("change_name",
            new string[,] {
                {"old_name", oldName},
                {"new_name", newName}
            }));

        yield return www;

        // The body is passed on even when empty; ValidateCoroutine treats an empty result as
        // keeping the requested name.
        string resultName = www.text;

        if (onFinish != null) onFinish(resultName);

        www.Dispose();
    }

	/// <summary>
	/// Calls back at once with an empty string; nothing is sent.
	/// </summary>
	public static void ReportScore(string user, int score, System.Action<string> onFinish)
    {
        if (onFinish != null) onFinish(string.Empty);
    }

    public static void GetRandomUsers(int count, System.Action<List<PseudoUser>> onFinish)
    {
        instance.StartCoroutine(SearchingRandomPlayers(count, onFinish));
    }

    static IEnumerator SearchingRandomPlayers(int count, System.Action<List<PseudoUser>> onFinish)
    {
        List<PseudoUser> players = new List<PseudoUser>();
        string playerName = instance.myName;
        WWW www = new WWW(GetURL("rand_name",
            new string[,] {
                {"name", playerName},
                {"count", count.ToString()}
            }));
        yield return www;

        var response = www.text;

        bool useLocalDB = false;
        if(!string.IsNullOrEmpty(www.error))
        {
            useLocalDB = true;
        }

        www.Dispose();

        Debug.Log("Result " + response);

        // Each line is expected as name;score;position.
        List<string> lines = new List<string>(response.Split('\n'));

        Debug.Log("Found " + lines.Count + " lines");

        // Removes empty lines among the first count entries so the next loop reads only filled
        // ones by index; for example, a response of a;5;1, blank line, b;3;2 with count 2 leaves a
        // and b as entries 0 and 1.
        for (int i = 0; i < lines.Count; i++)
        {
            if (i >= count) break;

            if(string.IsNullOrEmpty(lines[i]))
            {
                lines.RemoveAt(i);
                i--;
                continue;
            }
        }

        // On a request error the bound is count alone; otherwise it is the smaller of count and
        // the line count.
        for (int i = 0; (useLocalDB || i < lines.Count) && i < count; i++)
        {
            var n = string.Empty;
            // Random defaults are kept only when a field is missing; a field that is present but
            // unparsable becomes 0, because int.TryParse writes 0 on failure.
            var s = Random.Range(0, 10000);
            var p = Random.Range(0, 1000);

            // On a request error, count entries are made, each name from GetRandomNick.
            if (useLocalDB)
                n = GetRandomNick();
            else
            {
                var spl = lines[i].Split(';');
                if (spl.Length > 0) n = spl[0];
                if (spl.Length > 1) int.TryParse(spl[1], out s);
                if (spl.Length > 2) int.TryParse(spl[2], out p);
            }

            // Entries with an empty name are skipped, so the list can be shorter than count.
            if (string.IsNullOrEmpty(n))
                continue;

            PseudoUser user = new PseudoUser();
            user.name = n;
            user.score = s;
            user.position = p;
            players.Add(user);
        }

        if (onFinish != null) onFinish(players);
    }

    public static void GetUserInfo(string user, System.Action<PseudoUser> onFinish)
    {
    }

    public static void GetTopUsers(int count, System.Action<List<PseudoUser>> onFinish)
    {
    }

    public void Validate(NickInputField nif, System.Action onFinish)
    {
        if(nif == null)
        {
            if (onFinish != null) onFinish();
            return;
        }

        var old = myName;
        // An empty name means registration has not finished yet, so no change request is sent.
        if(old == string.Empty)
        {
            nif.lblCaution.gameObject.SetActive(true);
            nif.lblCaution.text = "Network problem";
            
            if (onFinish != null) onFinish();
            return;
        }

        string n = nif.value;
        // An unchanged value needs no request and just hides the caution label.
        if(n == old)
        {
            nif.lblCaution.gameObject.SetActive(false);
            if (onFinish != null) onFinish();
            return;
        }
        nif.lblCaution.gameObject.SetActive(true);
        nif.lblCaution.text = "Check name";

        StartCoroutine(ValidateCoroutine(nif, onFinish));
    }

    public IEnumerator ValidateCoroutine(NickInputField inp, System.Action onFinish)
    {
        string oldName = myName;
        string newName = inp.value;

        bool wait = true;

        string resultName = newName;
        // The callback clears wait, which the loop below polls once per frame.
        ChangeName(oldName, newName, s => { if (!string.IsNullOrEmpty(s)) resultName = s; wait = false; });

        while (wait)
            yield return null;

        // The server may return a different name than asked for, for example when the requested
        // one is taken; the field then shows the returned name.
        if (resultName != newName)
        {
            inp.SetVal(resultName);
            inp.lblCaution.gameObject.SetActive(true);
            inp.lblCaution.text = "Name " + newName + " exists. Name changed to " + resultName;
        }
        else
        {
            inp.lblCaution.gameObject.SetActive(false);
        }

        // The stored name and onNameChanged are updated even when the name is unchanged.
        myName = resultName;
        if (instance.onNameChanged != null) instance.onNameChanged(myName);
        if (onFinish != null) onFinish();
    }

    static string GetURL(string action, string[,] args = null)
    {
        // For example GetURL("rand_name", {{"name","Bob"},{"count","5"}}) yields the base address
        // followed by rand_name&game=Test&name=Bob&count=5.
        string s = string.Format("{0}{1}&game={2}", url, action, instance.gameKey);

        return string.Format(s + "{0}", GetArgs(args));
    }

    /// <summary>
    /// Each row is {key, value}; values are URL-escaped. A null or empty array yields "".
    /// </summary>
    static string GetArgs(string[,] args = null)
    {
        string s = string.Empty;
        // args.Length counts all elements, while GetLength(0) gives the number of rows; keys are
        // inserted without escaping.
        if(args != null && args.Length > 0)
        {
            for(int i = 0; i < args.GetLength(0); i++)
            {
                s += string.Format("&{0}={1}", args[i,0], System.Uri.EscapeDataString(args[i,1] ?? string.Empty));
            }
        }

        return s;
    }
}
