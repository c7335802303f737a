/*
 * Formats money and numbers for display and gives the XP needed to leave a level.
 */
using UnityEngine;

public static class TsTools
{
    public static string MoneyStr(this float val, bool? showDecimal = null)
    {
        // Zero is handled separately because the "#,#" format prints nothing at all for 0.
        if (val == 0)
            return ("€ " + "0,00");
        if (showDecimal == true)
            return ("€ " + (string.Format("{0:n}", val)));
        else
            return ("€ " + (string.Format("{0:#,#}", val)));
    }

    public static string NumberStr(float val)
    {
        if (val == 0)
            return ("0,00");
        else
            return (string.Format("{0:#,#}", val));
    }

    public static int XpToLevelUp(int lvl)
    {
        // Level 1 needs 1000 and each level adds 200: level 4 gives 1000 + 3 × 200 = 1600.
        return 1000 + ((lvl - 1) * 200);
    }
}
