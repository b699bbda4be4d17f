/*
 * Data holders for a settings menu. ResolutionOption groups one width and height with the distinct
 * refresh rates seen for it and a "W x H" label. FullScreenOption pairs a screen mode with its
 * enum name as its label.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResolutionOption
{
    public string label;
    public Resolution screenRes;

    public List<int> refreshRates;

    public int width;
    public int height;

    public ResolutionOption(Resolution myResolution)
    {
        screenRes = myResolution;
        width = myResolution.width;
        height = myResolution.height;
        refreshRates = new List<int>();
        AddRefreshRate(myResolution.refreshRate);

        label =$"{myResolution.width} x {myResolution.height}";
    }

    public void AddRefreshRate(int rateToAdd)
    {
        // Duplicates are dropped, so adding 60 twice leaves one entry.
        if (refreshRates.Contains(rateToAdd)) return;
        refreshRates.Add(rateToAdd);
    }
}

public class FullScreenOption
{
    public string label;
    public FullScreenMode screenMode;

    public FullScreenOption(FullScreenMode myScreenMode)
    {
        screenMode = myScreenMode;
        label = screenMode.ToString();
    }
}
