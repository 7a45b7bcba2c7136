using System;
using System.Collections.Generic;
using System.Linq;

using Microcharts;

using SkiaSharp;

namespace CRM.Controls
{
    /// <summary>
    /// A multi-bar chart with lines: its Entries and its Series (one bar per series in each
    /// group, the n-th entries of the series forming the n-th group) are drawn as bars, with a
    /// line through the tops of each series' bars unless LineMode is None; each of SeriesLine is
    /// drawn as a line of its own across the chart, on the scale of MaxValueLine. A Title goes on
    /// top.
    /// </summary>
    public class MultiBarLineChart : MultiBarChart
    {
        public string Title { get; set; }

        public IEnumerable<Microcharts.Series> Series { get; set; } = new List<Microcharts.Series>();

        public LineMode LineMode { get; set; } = LineMode.None;

        public List<Microcharts.Series> SeriesLine { get; set; } = new List<Microcharts.Series>();

        /// <summary>
        /// The value at the top of the lines of SeriesLine; their largest value when it is larger.
        /// </summary>
        public float MaxValueLine { get; set; }

        public float LabelTextSizeLine { get; set; } = 16;

        public override void DrawContent(SKCanvas canvas, int width, int height)
        {
            var area = new SKRect(Margin, Margin, width - Margin, height - Margin);
            if (!string.IsNullOrEmpty(Title))
            {
                float size = FitSize(new[] { Title }, area.Width, LabelTextSize);
                DrawText(canvas, Title, width / 2f, area.Top + size, size, LabelColor, false);
                area.Top += size * 1.5f;
            }
            var series = Series?.ToList() ?? new List<Microcharts.Series>();
            var groups = Groups();
            int count = series.Count == 0 ? 0 : series.Max(s => s.Entries.Count);
            for (int i = 0; i < count; i++)
                groups.Add(series.Where(s => i < s.Entries.Count).Select(s => s.Entries[i]).ToList());
            float max = Math.Max(MaxValue, series.SelectMany(s => s.Entries).Select(e => e.Value).DefaultIfEmpty(0).Max());
            var tops = DrawGroups(canvas, area, groups, max);
            if (LineMode != LineMode.None)
                for (int k = 0; k < series.Count; k++)
                    DrawLine(canvas, tops.Skip(tops.Count - count).Where(t => k < t.Count).Select(t => t[k]).ToList(), series[k].Entries, series[k].LineSize, true, 0);
            foreach (var line in SeriesLine ?? new List<Microcharts.Series>())
            {
                float lineMax = Math.Max(MaxValueLine, line.Entries.Select(e => e.Value).DefaultIfEmpty(0).Max());
                float step = area.Width / Math.Max(1, line.Entries.Count);
                float size = FitSize(line.Entries.SelectMany(e => new[] { e.Label, e.ValueLabel }), step, LabelTextSizeLine);
                float top = area.Top + size * 2.5f, bottom = area.Bottom - size;
                var points = line.Entries.Select((e, i) => new SKPoint(area.Left + step * (i + 0.5f), bottom - (bottom - top) * Math.Max(0, e.Value) / (lineMax > 0 ? lineMax : 1))).ToList();
                DrawLine(canvas, points, line.Entries, line.LineSize, line.LineMode != LineMode.None, size);
            }
        }

        /// <summary>
        /// A line through the points in the first entry's colour (when joined), with a dot in each
        /// entry's colour and, at a text size above 0, the entry's value label and label above it.
        /// </summary>
        void DrawLine(SKCanvas canvas, List<SKPoint> points, List<ChartEntry> entries, float size, bool joined, float textSize)
        {
            if (points.Count == 0)
                return;
            if (joined)
                using (var paint = new SKPaint { Color = entries[0].Color, StrokeWidth = size, Style = SKPaintStyle.Stroke, IsAntialias = true })
                    for (int i = 1; i < points.Count; i++)
                        canvas.DrawLine(points[i - 1], points[i], paint);
            for (int i = 0; i < points.Count; i++)
            {
                using (var dot = new SKPaint { Color = entries[i].Color, IsAntialias = true })
                    canvas.DrawCircle(points[i], size * 1.5f, dot);
                if (textSize <= 0)
                    continue;
                DrawText(canvas, entries[i].ValueLabel, points[i].X, points[i].Y - size * 2, textSize, entries[i].TextColor, false);
                DrawText(canvas, entries[i].Label, points[i].X, points[i].Y - size * 2 - textSize * 1.2f, textSize, entries[i].TextColor, false);
            }
        }
    }
}
