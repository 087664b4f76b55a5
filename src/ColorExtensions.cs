/*
 * Extension helpers that shift a color's value or saturation by a fixed amount through an HSV
 * round trip, and that map an integer health to a gradient color.
 */
using UnityEngine;

public static class ColorExtensions {
    public static Color Darken(this Color color, float amount)
    {

        float hue, sat, val;
        Color.RGBToHSV(color, out hue, out sat, out val);


        return Color.HSVToRGB(hue, sat, val - amount);
    }

    public static Color Lighten(this Color color, float amount)
    {
        float hue, sat, val;
        Color.RGBToHSV(color, out hue, out sat, out val);


        return Color.HSVToRGB(hue, sat, val + amount);
    }

    public static Color Saturate(this Color color, float amount)
    {
        float hue, sat, val;
        Color.RGBToHSV(color, out hue, out sat, out val);


        return Color.HSVToRGB(hue, sat + amount, val);
    }

    public static Color Desaturate(this Color color, float amount)
    {
        float hue, sat, val;
        Color.RGBToHSV(color, out hue, out sat, out val);


        return Color.HSVToRGB(hue, sat - amount, val);
    }


    /// <summary>
    /// Health 1 samples the gradient at 0 and each extra point adds 0.2, so health 6 reaches the
    /// end at 1.
    /// </summary>
    public static Color EvaluateForHealth(this Gradient gradient, int health)
    {
        return gradient.Evaluate(0.2f * (health - 1f));
    }
}
