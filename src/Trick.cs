/*
 * One performed trick in a combo. It pairs a TrickData with per-performance modifiers (fakie,
 * blunt, spin, iteration count, interrupt) and builds the name shown to the player from them. The
 * score comes straight from the data, and the colour tag is fixed white.
 */
using UnityEngine;

public class Trick : IComboItem
{
    public TrickData data;
    public bool fakie;
    public bool blunt;
    public int spin;
    public int iterations;
    public bool interrupt;
    private string colour = "#ffffff";

    public string DisplayName
    {
        get
        {
            // Parts are added in a fixed order: fakie, blunt, spin degrees, prefix, iteration
            // word, then base name. For example, fakie with spin 2 on a trick named grab gives
            // "fakie 360 grab".
            string returnStr = "";
            if(fakie) { returnStr = returnStr + "fakie "; }
            if(blunt) { returnStr = returnStr + "blunt "; }
            // spin counts half turns, so 3 shows as 540.
            if(spin > 0) { returnStr = returnStr + (180 * spin) + " "; }
            if (data.DisplayPrefix != "" && data.DisplayPrefix != null) { returnStr = returnStr + data.DisplayPrefix + " "; }

            if (data.Iterative)
            {
                // Iteration counts beyond the named list all read "sick"; with three names,
                // iterations 3, 4 and up give "sick".
                if (iterations < data.Iterations.Length)
                {
                    if(data.Iterations[iterations] != null && data.Iterations[iterations] != "")
                    {
                        returnStr += data.Iterations[iterations];
                        returnStr = returnStr + " ";
                    }
                }
                else if(iterations >= data.Iterations.Length)
                {
                    returnStr += "sick";
                    returnStr = returnStr + " ";
                }
            }

            // Stance-dependent names take priority over the interrupt name; the Regular stance
            // uses the RFF name and any other stance the LFF name.
            if (data.StanceDependant)
            {
                if(GameManager.Instance.selectedCharacter.stance == CharacterData.Stance.Regular)
                {
                    returnStr += data.DisplayNameRFF;
                }
                else
                {
                    returnStr += data.DisplayNameLFF;
                }
            }
            else if (interrupt == true)
            {
                returnStr += data.InterruptName;
            }
            else
            {
                returnStr += data.DisplayName;
            }

            return returnStr;
        }
    }

    public Trick(TrickData newTrickData)
    {
        data = newTrickData;
    }

    public int GetScore()
    {
        return data.Score;
    }

    /// <summary>
    /// doSpin is ignored; the spin appears in the name whenever it is above zero.
    /// </summary>
    public string GetDisplayName(bool doSpin = true)
    {
        return DisplayName;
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
}
