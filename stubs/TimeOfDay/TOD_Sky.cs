// Stand-in for Time of Day's TOD_Sky (the asset-store package is not here): game time, day and night; written from the game's callers.
using System;
using UnityEngine;

public class TOD_Sky : MonoBehaviour
{
    private static readonly Color nightFogColor = new Color(0.05f, 0.06f, 0.1f);
    private static readonly Color dayFogColor = new Color(0.7f, 0.78f, 0.86f);

    public TOD_CycleParameters Cycle = new TOD_CycleParameters();
    public TOD_Components Components = new TOD_Components();
    public float dayLengthInMinutes = 24;

    private bool isDay;
    private float lerpValue;
    private Color fogColor;

    public bool IsDay { get { return isDay; } }
    public bool IsNight { get { return !isDay; } }
    public float LerpValue { get { return lerpValue; } }
    public Color FogColor { get { return fogColor; } }

    public void UpdateCelestials()
    {
        float hour = Cycle.Hour;
        // Day is the fixed hours 6 to 18 here, while Time of Day decides it from the sun's height.
        isDay = hour >= 6 && hour < 18;
        // 0 before 5 and after 19, 1 from 7 to 17, linear between.
        lerpValue = Mathf.Clamp01(Mathf.Min(hour - 5, 19 - hour) / 2);
        fogColor = Color.Lerp(nightFogColor, dayFogColor, lerpValue);
    }

    void Update()
    {
        Cycle.Ticks += (long)((double)Time.deltaTime * TimeSpan.TicksPerDay / (dayLengthInMinutes * 60));
        UpdateCelestials();
    }
}

public class TOD_CycleParameters
{
    public long Ticks;

    public float Hour
    {
        get { return (float)new DateTime(Ticks).TimeOfDay.TotalHours; }
        set { Ticks = new DateTime(Ticks).Date.Ticks + (long)((double)value * TimeSpan.TicksPerHour); }
    }
}

public class TOD_Components
{
    public Light LightSource;
}
