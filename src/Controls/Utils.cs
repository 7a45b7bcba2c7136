using SkiaSharp;

namespace CRM.Controls
{
    /// <summary>
    /// Text measures shared by the app's chart controls.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The text size of the value headers drawn above bars.
        /// </summary>
        public static float HeaderTextSize = 20f;

        /// <summary>
        /// The bounds of the text drawn at the given size.
        /// </summary>
        public static SKRect MeasureText(string text, float textSize)
        {
            var bounds = new SKRect();
            if (string.IsNullOrEmpty(text))
                return bounds;

            using (var paint = new SKPaint { TextSize = textSize })
                paint.MeasureText(text, ref bounds);
            return bounds;
        }
    }
}
