/*
 * Fetches the current day number as JSON from url in Awake and decides whether to show the daily
 * bonus panel. The static PrevDay, IsFirstDay and dailyBonus keep the streak between scenes. A day
 * earlier than PrevDay, or more than one day after it, resets the streak to index 0. The next
 * consecutive day pays out at once. A first day waits in ShowMenu until IsCanShow is true;
 * BonusManager clears that flag for a single-player game and sets it again when the game finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DailyBonus : MonoBehaviour
{
    public GameObject panel;
    public List<UISprite> sprites;

    public static bool IsFirstDay = true;
    public static bool IsCanShow = true;
    public static int PrevDay = 0;
    int day = 0;

    public static AcceptedDailyBonus dailyBonus = new AcceptedDailyBonus();

    public string url = "https://daily.example/day";

    void Awake()
    {
        StartCoroutine(GetCurrentDay());
    }

    IEnumerator GetCurrentDay()
    {
        WWW www = new WWW(url);
        yield return www;

        if (www.error == null)
        {
            // Runs before the day is parsed: an index of 5 starts the streak over from 0.
            CheckIndex();
            day = int.Parse(SimpleJSON.JSONNode.Parse(www.text)["day"]);
            if (PrevDay > day)
            {
                ResetDailyBonus();
            }
            if (PrevDay + 1 < day)
            {
                ResetDailyBonus();
            }

            Debug.Log(string.Format(" Current Day: {0} Prev Day: {1} IsFirstDay: {2} Index: {3}", day, PrevDay, IsFirstDay, dailyBonus.Index));

            // Example: PrevDay 3, day 4 and not a first day, so money is added and PrevDay becomes
            // 4. With PrevDay 3 and day 6, the reset above sets IsFirstDay, so the branch below
            // runs instead.
            if (PrevDay + 1 == day && IsFirstDay == false)
            {
                dailyBonus.AddMoney();
                PrevDay = day;
                LoadMenu();
            }            
            if (day != PrevDay && IsFirstDay == true)
            {
                PrevDay = day;
                IsFirstDay = false;
                Debug.Log("Show Daily Bonus In 'Get Current Day' function");
                StartCoroutine(ShowMenu());
            }

            
        }
        else
        {
            Debug.Log("ERROR");
        }
    }

    IEnumerator ShowMenu()
    {
        while (IsCanShow == false)
        {
            yield return null;
        }

        Debug.Log("Show Daily Bonus In Coroutine");
        dailyBonus.AddMoney();
        LoadMenu();
    }

    void ResetDailyBonus()
    {
        IsFirstDay = true;
        dailyBonus.Index = 0;
    }

    public void CheckIndex()
    {
        if (dailyBonus.Index == 5) 
        {
            ResetDailyBonus();            
        }
        
    }

    void LoadMenu()
    {
        GUIManager.OnDisableGUILayer();
        SpringPosition.Begin(panel, Vector3.zero, 7);
        sprites[dailyBonus.Index-1].spriteName = "daily_plane_active";
    }

    void Continue()
    {
        GUIManager.OnEnableGUILayer();
        // Springs the panel to y 1000 and re-enables the GUI layer that LoadMenu disabled.
        SpringPosition.Begin(panel, new Vector3(0, 1000, 0), 7);
    }
}
