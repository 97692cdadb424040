/*
 * Parses config strings into Unity vectors, booleans and colors, falling back to defaults when the
 * part count is wrong.
 */
using System;
using UnityEngine;

public class DataUtil
{
    public static Vector3 GetVector3(string strInVal, char splitChar)
    {
        string[] kVectors = strInVal.Split(splitChar);
        if (kVectors.Length != 3)
        {
            return Vector3.zero;
        }

        return new Vector3(float.Parse(kVectors[0]), float.Parse(kVectors[1]), float.Parse(kVectors[2]));
    }

    public static bool GetBoolean(string strInVal)
    {
        // "0" gives false and any other integer true; non-integers throw.
        int iVal = int.Parse(strInVal);
        if (iVal == 0)
            return false;
        return true;
    }

    public static void GetColor(string strInVal, char splitChar, ref Color kColor)
    {
        string[] strInValArray = strInVal.Split(splitChar);

        if (strInValArray.Length != 3)
        {
            // Multiplying a Color by a scalar scales alpha too, so all four channels become about
            // 0.82.
            kColor = Color.white * 210.0f / 255.0f;
            return;
        }

        // Components are 0–255: "255,128,0" gives about (1, 0.5, 0).
        kColor = new Color(float.Parse(strInValArray[0]) / 255.0f, float.Parse(strInValArray[1]) / 255.0f, float.Parse(strInValArray[2]) / 255.0f);
    }
}
