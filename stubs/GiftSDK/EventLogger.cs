// Stand-in for the maker's SDK analytics front (EventLogger): each event is written as one log line
// and kept in LoggedEvents.
using System.Collections.Generic;
using UnityEngine;

public class EventLogger : Singleton<EventLogger>
{
    public readonly List<string> LoggedEvents = new List<string>();

    public void LogEvent(string evt, string key, string value, Dictionary<string, string> extra = null)
    {
        Write(evt, key, value);
    }

    public void calEvent(string evt, string key, string value, int num, Dictionary<string, string> extra = null)
    {
        Write(evt, key, value, "num", num.ToString());
    }

    public void OnStartGameLevel(string level)
    {
        Write("start_level", "level", level);
    }

    public void OnFinishGameLevel(string level)
    {
        Write("finish_level", "level", level);
    }

    public void OnFailGameLevel(string level)
    {
        Write("fail_level", "level", level);
    }

    public void OnGameUse(string item, int count, int price)
    {
        Write("game_use", "item", item, "count", count.ToString(), "price", price.ToString());
    }

    public void OnGameBuy(string item, int count, int price)
    {
        Write("game_buy", "item", item, "count", count.ToString(), "price", price.ToString());
    }

    public void OnGameBonus(int amount, int source, int arg)
    {
        Write("game_bonus", "amount", amount.ToString(), "source", source.ToString(), "arg", arg.ToString());
    }

    public void SetUserLevel(int level)
    {
        Write("user_level", "level", level.ToString());
    }

    public void LogVideoStatus(string placement, bool ready)
    {
        Write("video_status", "placement", placement, "ready", ready.ToString());
    }

    // The line reads "[EventLogger] <event> key=value key=value".
    private void Write(string evt, params string[] keyValues)
    {
        string line = "[EventLogger] " + evt;
        for (int i = 0; i + 1 < keyValues.Length; i += 2)
        {
            line += " " + keyValues[i] + "=" + keyValues[i + 1];
        }
        LoggedEvents.Add(line);
        Debug.Log(line);
    }
}
