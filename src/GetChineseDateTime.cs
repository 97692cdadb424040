/*
 * Requests the current time from timeURL once at Start, parses it into fields, and saves the day
 * of month to PlayerPrefs under "day" whenever it differs from the saved value; a failed request
 * leaves everything unchanged.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 获取准确的中国的时间
/// </summary>
public class GetChineseDateTime : MonoBehaviour
{

    int year, month, day, hour, min, sec;

    int lastDay;

    public string timeURL = "http://cgi.im.qq.com/cgi-bin/cgi_svrtime";

    void Start()
    {
        lastDay = PlayerPrefs.GetInt("day", 0);
        StartCoroutine(GetTime());
    }

    IEnumerator GetTime()
    {
        WWW www = new WWW(timeURL);
        while (!www.isDone)
        {
            yield return www;
        }
        if (string.IsNullOrEmpty(www.error))
            SplitTime(www.text);
    }

    private void SplitTime(string dateTime)
    {
        // Mapping each separator to one character lets a single Split return year, month, day,
        // hour, minute and second in that order.
        dateTime = dateTime.Replace("-", "|");
        dateTime = dateTime.Replace(" ", "|");
        dateTime = dateTime.Replace(":", "|");

        string[] dt = dateTime.Split('|');

        year = int.Parse(dt[0]);
        month = int.Parse(dt[1]);
        day = int.Parse(dt[2]);

        hour = int.Parse(dt[3]);
        min = int.Parse(dt[4]);
        sec = int.Parse(dt[5]);

        //如果是新的一天
        if (day != lastDay)
        {
            Debug.Log("又是新的一天");
            PlayerPrefs.SetInt("day", day);
            lastDay = day;
        }
    }
}
