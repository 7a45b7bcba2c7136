// Stand-in for Microcharts and Microcharts.Forms, which NuGet does not serve here: only the types
// and members the app calls, drawing for real with SkiaSharp.
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace Microcharts
{
    public enum Orientation { Horizontal, Vertical }

    public enum LineMode { None, Straight }

    public enum Position { Top, Bottom }

    /// <summary>One value of a chart: its bar or slice, with the texts drawn beside it.</summary>
    public class ChartEntry
    {
        public float Value { get; set; }
        public string Label { get; set; }
        public string ValueLabel { get; set; }
        public SKColor Color { get; set; } = SKColors.Black;
        public SKColor TextColor { get; set; } = SKColors.Gray;
    }

    public class Entry : ChartEntry
    {
        public float TextSize { get; set; }
    }

    /// <summary>A line drawn over a chart through the given entries.</summary>
    public class Series
    {
        public Series(IEnumerable<ChartEntry> entries)
        {
            Entries = entries?.ToList() ?? new List<ChartEntry>();
        }

        public List<ChartEntry> Entries { get; }
        public float LineSize { get; set; } = 3;
        public LineMode LineMode { get; set; } = LineMode.Straight;
    }

    public abstract class Chart
    {
        float? maxValue;

        public IEnumerable<ChartEntry> Entries { get; set; } = new List<ChartEntry>();
        public SKColor BackgroundColor { get; set; } = SKColors.White;
        public SKColor LabelColor { get; set; } = SKColors.Gray;
        public float LabelTextSize { get; set; } = 16;
        public float Margin { get; set; } = 20;
        /// <summary>
        /// This flag is stored but never read, so charts here draw at once with no animation,
        /// unlike Microcharts.
        /// </summary>
        public bool IsAnimated { get; set; }

        /// <summary>The value drawn at full height; the largest entry unless set.</summary>
        public float MaxValue
        {
            get => maxValue ?? (Entries.Any() ? Math.Max(0, Entries.Max(e => e.Value)) : 0);
            set => maxValue = value;
        }

        /// <summary>Paints the background, then the chart itself.</summary>
        public void Draw(SKCanvas canvas, int width, int height)
        {
            canvas.Clear(BackgroundColor);
            DrawContent(canvas, width, height);
        }

        public abstract void DrawContent(SKCanvas canvas, int width, int height);

        protected SKPaint TextPaint(SKColor color, float size = 0) => new SKPaint
        {
            Color = color,
            TextSize = size > 0 ? size : LabelTextSize,
            IsAntialias = true,
            TextAlign = SKTextAlign.Center
        };
    }

    /// <summary>One vertical bar per entry, from the bottom up, with its value above and its label below.</summary>
    public class BarChart : Chart
    {
        public byte BarAreaAlpha { get; set; } = 32;

        public override void DrawContent(SKCanvas canvas, int width, int height)
        {
            var entries = Entries.ToList();
            if (entries.Count == 0)
                return;
            float top = Margin + LabelTextSize * 1.5f;
            float bottom = height - Margin - LabelTextSize * 1.5f;
            float step = (width - 2 * Margin) / entries.Count;
            float max = MaxValue > 0 ? MaxValue : 1;
            for (int i = 0; i < entries.Count; i++)
            {
                var e = entries[i];
                float x = Margin + step * i;
                float barTop = bottom - (bottom - top) * Math.Max(0, e.Value) / max;
                using (var area = new SKPaint { Color = e.Color.WithAlpha(BarAreaAlpha) })
                    canvas.DrawRect(SKRect.Create(x + step * 0.1f, top, step * 0.8f, bottom - top), area);
                using (var bar = new SKPaint { Color = e.Color, IsAntialias = true })
                    canvas.DrawRect(new SKRect(x + step * 0.1f, barTop, x + step * 0.9f, bottom), bar);
                using (var text = TextPaint(e.TextColor))
                {
                    if (!string.IsNullOrEmpty(e.ValueLabel))
                        canvas.DrawText(e.ValueLabel, x + step / 2, barTop - 4, text);
                    if (!string.IsNullOrEmpty(e.Label))
                        canvas.DrawText(e.Label, x + step / 2, bottom + LabelTextSize * 1.2f, text);
                }
            }
        }
    }

    /// <summary>One slice per entry, its angle in proportion to its value, with a legend line each.</summary>
    public class PieChart : Chart
    {
        public Orientation LabelOrientation { get; set; }
        public Orientation ValueLabelOrientation { get; set; }

        public override void DrawContent(SKCanvas canvas, int width, int height)
        {
            var entries = Entries.Where(e => e.Value > 0).ToList();
            float total = entries.Sum(e => e.Value);
            if (total <= 0)
                return;
            float legendHeight = entries.Count * LabelTextSize * 1.3f;
            float radius = Math.Max(1, Math.Min(width - 2 * Margin, height - 2 * Margin - legendHeight) / 2);
            var center = new SKPoint(width / 2f, Margin + radius);
            var oval = new SKRect(center.X - radius, center.Y - radius, center.X + radius, center.Y + radius);
            float start = -90;
            float y = Margin + 2 * radius + LabelTextSize * 1.3f;
            foreach (var e in entries)
            {
                float sweep = 360 * e.Value / total;
                using (var path = new SKPath())
                using (var paint = new SKPaint { Color = e.Color, IsAntialias = true })
                {
                    path.MoveTo(center);
                    path.ArcTo(oval, start, sweep, false);
                    path.Close();
                    canvas.DrawPath(path, paint);
                }
                start += sweep;
                using (var text = TextPaint(LabelColor))
                    canvas.DrawText($"{e.Label} {e.ValueLabel}".Trim(), width / 2f, y, text);
                y += LabelTextSize * 1.3f;
            }
        }
    }
}

namespace Microcharts.Forms
{
    using Xamarin.Forms;

    /// <summary>The view that shows a chart on a page.</summary>
    public class ChartView : View
    {
        /// <summary>
        /// Unlike Microcharts.Forms, whose ChartView is a SkiaSharp canvas view that paints its
        /// chart, this view only holds the chart and draws nothing itself.
        /// </summary>
        public static readonly BindableProperty ChartProperty =
            BindableProperty.Create(nameof(Chart), typeof(Chart), typeof(ChartView));

        public Chart Chart
        {
            get => (Chart)GetValue(ChartProperty);
            set => SetValue(ChartProperty, value);
        }
    }
}
