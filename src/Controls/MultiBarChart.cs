using System;
using System.Collections.Generic;
using System.Linq;

using Microcharts;

using SkiaSharp;

namespace CRM.Controls
{
    /// <summary>
    /// A point of a line series.
    /// </summary>
    public class LineEntry : ChartEntry
    {
    }

    /// <summary>
    /// A bar of a multi-bar chart; it can stand in a line series too.
    /// </summary>
    public class MultiBarChartEntry : LineEntry
    {
    }

    /// <summary>
    /// Bars in groups side by side (e.g. a month's goal and sales): an entry with a label starts
    /// a group, the entries after it without one join it. Each bar has its value label above it
    /// and each group its label below.
    /// </summary>
    public class MultiBarChart : Chart
    {
        /// <summary>
        /// Value labels along the bars (Vertical) or across them.
        /// </summary>
        public Orientation LabelOrientation { get; set; } = Orientation.Vertical;

        /// <summary>
        /// Group labels across (Horizontal) or along the bars.
        /// </summary>
        public Orientation XLabelOrientation { get; set; } = Orientation.Horizontal;

        /// <summary>
        /// Where the group labels go: below the bars or above them.
        /// </summary>
        public Position XAxisPosition { get; set; } = Position.Bottom;

        public override void DrawContent(SKCanvas canvas, int width, int height)
        {
            DrawGroups(canvas, new SKRect(Margin, Margin, width - Margin, height - Margin), Groups(), MaxValue);
        }

        protected virtual List<List<ChartEntry>> Groups()
        {
            var groups = new List<List<ChartEntry>>();
            foreach (var entry in Entries ?? Enumerable.Empty<ChartEntry>())
            {
                if (groups.Count == 0 || !string.IsNullOrEmpty(entry.Label))
                    groups.Add(new List<ChartEntry>());
                groups[groups.Count - 1].Add(entry);
            }
            return groups;
        }

        /// <summary>
        /// Draws the groups in the area, the value max at the top of the bars; returns the top
        /// centre of each bar, group by group.
        /// </summary>
        protected List<List<SKPoint>> DrawGroups(SKCanvas canvas, SKRect area, List<List<ChartEntry>> groups, float max)
        {
            var tops = new List<List<SKPoint>>();
            if (groups.Count == 0)
                return tops;
            max = max > 0 ? max : 1;
            float step = area.Width / groups.Count;
            float barWidth = step * 0.8f / groups.Max(g => g.Count);
            var values = groups.SelectMany(g => g).Select(e => e.ValueLabel);
            float valueSize = LabelOrientation == Orientation.Vertical ? Math.Min(LabelTextSize, barWidth * 0.9f) : FitSize(values, barWidth, LabelTextSize);
            float labelSize = XLabelOrientation == Orientation.Vertical
                ? Math.Min(step * 0.8f, FitSize(groups.Select(g => g[0].Label), area.Height / 4, LabelTextSize))
                : FitSize(groups.Select(g => g[0].Label), step, LabelTextSize);
            float labelBand = XLabelOrientation == Orientation.Vertical ? Longest(groups.Select(g => g[0].Label), labelSize) + 6 : labelSize * 1.5f;
            float headroom = (LabelOrientation == Orientation.Vertical ? Longest(values, valueSize) : valueSize) + 6;
            float bottom = XAxisPosition == Position.Bottom ? area.Bottom - labelBand : area.Bottom;
            float top = (XAxisPosition == Position.Top ? area.Top + labelBand : area.Top) + headroom;
            for (int i = 0; i < groups.Count; i++)
            {
                var points = new List<SKPoint>();
                float x = area.Left + step * i + step * 0.1f;
                foreach (var entry in groups[i])
                {
                    float barTop = bottom - (bottom - top) * Math.Max(0, entry.Value) / max;
                    using (var paint = new SKPaint { Color = entry.Color, IsAntialias = true })
                        canvas.DrawRect(new SKRect(x, barTop, x + barWidth, bottom), paint);
                    DrawText(canvas, entry.ValueLabel, x + barWidth / 2, barTop - 4, valueSize, entry.TextColor, LabelOrientation == Orientation.Vertical);
                    points.Add(new SKPoint(x + barWidth / 2, barTop));
                    x += barWidth;
                }
                tops.Add(points);
                float labelY = XAxisPosition == Position.Bottom ? area.Bottom - labelBand + 4 : area.Top + 2;
                DrawText(canvas, groups[i][0].Label, area.Left + step * (i + 0.5f), XLabelOrientation == Orientation.Vertical ? labelY + labelBand - 6 : labelY + labelSize, labelSize, LabelColor, XLabelOrientation == Orientation.Vertical);
            }
            return tops;
        }

        /// <summary>
        /// The text size, smaller where the longest text would not fit the width.
        /// </summary>
        protected static float FitSize(IEnumerable<string> texts, float width, float size)
        {
            float longest = Longest(texts, size);
            return longest > width * 0.95f ? size * width * 0.95f / longest : size;
        }

        protected static float Longest(IEnumerable<string> texts, float size)
        {
            using (var paint = new SKPaint { TextSize = size })
                return texts.Where(t => !string.IsNullOrEmpty(t)).Select(t => paint.MeasureText(t)).DefaultIfEmpty(0).Max();
        }

        /// <summary>
        /// Draws the text centred on x, ending at y; upright (read from below) when vertical.
        /// </summary>
        protected static void DrawText(SKCanvas canvas, string text, float x, float y, float size, SKColor color, bool vertical)
        {
            if (string.IsNullOrEmpty(text))
                return;
            using (var paint = new SKPaint { Color = color, TextSize = size, IsAntialias = true, TextAlign = vertical ? SKTextAlign.Left : SKTextAlign.Center })
            {
                if (!vertical)
                {
                    canvas.DrawText(text, x, y, paint);
                    return;
                }
                canvas.Save();
                canvas.RotateDegrees(-90, x, y);
                canvas.DrawText(text, x, y + size / 3, paint);
                canvas.Restore();
            }
        }
    }
}
