using UnityEngine;

//this is the instance of a gap currently in progress
public class Gap : IComboItem
{
    //Gaps are made up of multiple checkpoints

    //The gap data, as well as the spin, determine the score (very very important...) and other statistics (and achievements)

    //the current checkpoint all traics are assigned too...

    public GapData data;
    /// <summary>
    /// Swapped for a newer checkpoint as the rider moves through the gap.
    /// </summary>
    public GapCheckpoint currentCheckpoint;
    /// <summary>
    /// Rich text colour tag for this item in the combo display.
    /// </summary>
    string colour = "#0000ff";


    public int gapDirection;
    public int spin;

    /// <summary>
    /// Direction defaults to 1.
    /// </summary>
    public Gap(GapData newData,GapCheckpoint firstPoint, int newGapDirection = 1)
    {
        data = newData;
        currentCheckpoint = firstPoint;
        gapDirection = newGapDirection;
    }


    #region ICombo Functions

    //the score of the gap (the GameData score + all tricks in combo)
    public int GetScore()
    {
        // Only the GapData score. Spin and tricks are not added here.
        return data.score;
    }

    

    public string GetDisplayName(bool doSpin = true)
    {
        return data.displayName;
    }

    public string GetColourTag()
    {
        return colour;
    }

    public int GetSpin()
    {
        return spin;
    }

    public void SetSpin(int newSpin)
    {
        spin = newSpin;
    }

    #endregion

}
