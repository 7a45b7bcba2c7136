using System;
using System.Collections.Generic;
using System.Linq;

using Microcharts;

using SkiaSharp;

using Xamarin.Forms.Internals;

namespace CRM.Controls
{
    /// <summary>
    /// AllMembers keeps the linker from stripping members that are reached only at runtime.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class MultiBarStackChart : BarChart
    {

        private IEnumerable<IEnumerable<ChartEntry>> multiBarEntries;

        private List<string> legendNames;

        public bool HideBars = false;
        public bool HideAxis = false;

        bool initiated;

        float multilineMin, multilineMax;

        /// <summary>
        /// Series index, then slot index, mapped to the top Y of the bar last drawn there.
        /// </summary>
        Dictionary<int, Dictionary<int, float>> Ypoints;

        private const int DEFAULT_BARWIDTH = 80;
        private const int DEFAULT_SPACEBARS = 18;
        private int barWidth;
        private int spaceBars;

        private float YOrigin;
        private int MarginYBar;
        private int AxisXMargin;

        public float HeaderTextSize;

        /// <summary>
        /// One colour per series, in turn.
        /// </summary>
        readonly SKPaint[] paintArray = new SKPaint[]{
            new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = SKColors.Red
            },
            new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = SKColors.Blue
            },
            new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = SKColors.Green
            },
            new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = SKColors.Orange
            },
            new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = SKColors.Yellow
            },
            new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = SKColors.Violet
            },
            new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = SKColors.Indigo
            }
        };

        public IEnumerable<IEnumerable<ChartEntry>> MultiBarEntries
        {
            get => multiBarEntries;
            set
            {
                multiBarEntries = value;
                initiated = false;
            }
        }

        public List<string> LegendNames
        {
            get => legendNames;
            set => legendNames = value;
        }

        private Dictionary<string, List<Entry>> entries;

        /// <summary>
        /// The series by legend name: their entries are the bars (MultiBarEntries), their names
        /// the legend (LegendNames).
        /// </summary>
        public new Dictionary<string, List<Entry>> Entries
        {
            get => entries;
            set
            {
                entries = value;
                MultiBarEntries = value?.Values;
                LegendNames = value?.Keys.ToList();
            }
        }

        /// <summary>
        /// The space kept between two neighbouring bars.
        /// </summary>
        public float InnerPadding { get; set; }

        private int BarWidth
        {
            get => barWidth;
            set => barWidth = value;
        }

        private int SpaceBars
        {
            get => spaceBars;
            set => spaceBars = value;
        }

        /// <summary>
        /// Runs on the first DrawContent after the entries are set, so new entries recompute
        /// multilineMax, AxisXMargin and YOrigin.
        /// </summary>
        private void init()
        {
            initiated = true;
            if (!HideAxis)
            {
                float labelHeight = 0;
                foreach (var item in multiBarEntries)
                    foreach (var point in item)
                        if (!string.IsNullOrEmpty(point.Label))
                            labelHeight = Utils.MeasureText(point.Label, LabelTextSize).Height;
                AxisXMargin = (int)(HeaderTextSize - labelHeight) + 20;

            }

            Ypoints = new Dictionary<int, Dictionary<int, float>>();
            // The series stack, so the tallest bar is the largest sum of one slot's values.
            var multilineValues = new List<float>();
            foreach (var item in multiBarEntries)
            {
                int slot = 0;
                foreach (var point in item)
                {
                    if (multilineValues.Count <= slot)
                        multilineValues.Add(0);
                    multilineValues[slot++] += point.Value;
                }
            }

            //calculate max min
            if (Math.Abs(multilineMin - 0) < 0.01f)
                multilineMin = 0;

            // An empty or all-negative set gives 0, which makes DrawBars draw nothing.
            multilineMax = multilineValues.Count > 0 ? multilineValues.Max() : 0;

            if (multilineMax < 0)
                multilineMax = 0;

            if (HideBars)
            {
                float HeaderHeight = 0;

                foreach (var item in multiBarEntries)
                    foreach (var point in item)
                        if (!string.IsNullOrEmpty(point.Label))
                            HeaderHeight = Math.Max(HeaderHeight, Utils.MeasureText(point.Label, Utils.HeaderTextSize).Height);

                // YOrigin is set here, and DrawContent keeps this value.
                YOrigin = HeaderHeight + HeaderTextSize * 1.5f;
            }

        }

        /// <summary>
        /// Draws the content.
        /// </summary>
        /// <param name="canvas">Canvas.</param>
        /// <param name="width">Width of the canvas.</param>
        /// <param name="height">Height of the canvas.</param>
        public override void DrawContent(SKCanvas canvas, int width, int height)
        {
            // With null entries, not even the base chart is drawn.
            if (multiBarEntries == null)
                return;

            if (!initiated)
                init();

            // The base chart is drawn first, so the bars and the legend paint over it.
            base.DrawContent(canvas, width, height);

            float labelHeight = 0;
            float headerHeight = 0;

            //measure the height of the labels and we can draw a bar that goes from the bottom of the area up.
            // +20 for verticals spaces 10 up and down
            foreach (var item in multiBarEntries)
                foreach (var point in item)
                {
                    if (!string.IsNullOrEmpty(point.Label))
                    {
                        labelHeight = Math.Max(labelHeight, Utils.MeasureText(point.Label, LabelTextSize).Height);

                        //   Store this value since this is what we are going to use for all the others headers
                        HeaderTextSize = LabelTextSize;
                    }

                    if (!string.IsNullOrEmpty(point.ValueLabel))
                    {
                        headerHeight = Math.Max(headerHeight, Utils.MeasureText(point.ValueLabel, LabelTextSize).Height);
                    }
                }

            labelHeight += 20;

            // With no value labels, 20 px is still reserved above the bars.
            if (headerHeight == 0)
                headerHeight = 20;

            // Example: width 400, height 300, Margin 20, headerHeight 20, labelHeight 40 gives an
            // area of 360 by 200.
            var itemSize = new SKSize(width - 2 * Margin, height - 2 * Margin - (headerHeight + labelHeight));

            // This and YOrigin follow the size of each draw, so a resize moves the bars with it.
            MarginYBar = (int)headerHeight + 10;

            //Calculate Y point 0...
            if (!HideBars)
                YOrigin = Margin + headerHeight + itemSize.Height;

            int count = 0;
            foreach (var item in multiBarEntries)
                count = Math.Max(count, item.Count());

            // One slot per entry of the longest series, with points at slot centres. Example: 360
            // wide with 4 slots gives a step of 90 and centres at Margin+45, Margin+135 and so on.
            float step = count > 0 ? itemSize.Width / count : 0;
            var points = new SKPoint[count];
            for (int n = 0; n < count; n++)
                points[n] = new SKPoint(Margin + step * n + step / 2, YOrigin);

            DrawBars(canvas, points, itemSize, YOrigin, headerHeight);

            if (LegendNames != null && LegendNames.Count > 0)
                DrawLegend(canvas, width, height);

        }

        protected void DrawBars(SKCanvas canvas, SKPoint[] points, SKSize itemSize, float YOrigin, float headerHeight)
        {
            if (multilineMax == 0)
                return;

            // At most the default width, keeping InnerPadding between neighbouring bars.
            float barWidth = points.Length == 0 ? DEFAULT_BARWIDTH : Math.Min(DEFAULT_BARWIDTH, itemSize.Width / points.Length - InnerPadding);
            float barHeight;
            float halfBarWidth = barWidth / 2;

            using var labelPaint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = SKColors.Black,
                TextSize = LabelTextSize,
                TextAlign = SKTextAlign.Center,
                IsAntialias = true
            };

            var texts = new List<(string text, float x, float y, int slot)>();
            int i = 0;
            foreach (var item in multiBarEntries)
            {
                if (!Ypoints.ContainsKey(i))
                    Ypoints.Add(i, new Dictionary<int, float>());

                var entries = item.ToArray();

                int j = 0;

                // Zip stops at the shorter sequence, so a short series leaves its trailing slots
                // empty.
                var bars = entries.Zip(points, (e, p) => new
                {
                    X = p.X,
                    value = e.Value,
                    label = e.Label
                }).ToList();

                foreach (var b in bars)
                {
                    // A negative height extends the bar upward from the top of the bar below it
                    // in the slot (YOrigin for the first series). Example: value 50 with max 200
                    // and an area height of 200 gives -50.
                    barHeight = -(itemSize.Height * (b.value / multilineMax));
                    float bottom = i > 0 && Ypoints[i - 1].TryGetValue(j, out var below) ? below : YOrigin;

                    // The colour is chosen by series i, cycling through seven paints.
                    var paint = paintArray[i % paintArray.Length];

                    paint.Color = new SKColor(paint.Color.Red, paint.Color.Green, paint.Color.Blue);

                    var r = SKRect.Create(
                        b.X - halfBarWidth,
                        bottom,
                        barWidth,
                        barHeight
                    );

                    // Create leaves Top at the bar's base with Bottom above it; on YOrigin Top moves
                    // up 1 px. The min below then picks the bar's upper edge, or YOrigin-1 for a
                    // zero value.
                    r.Top = r.Top == YOrigin ? YOrigin - 1 : r.Top;
                    float top = Math.Min(r.Top, r.Bottom);

                    AddYPointToList(i, j, top);

                    canvas.DrawRect(r, paint);

                    // The value text goes in the middle of its bar, only when the chart is not
                    // animated; it is drawn once all bars are, so no bar covers it.
                    if (!IsAnimated)
                        texts.Add((b.value.ToString("N0"), b.X, (top + bottom) / 2 + LabelTextSize / 3, j));

                    // The slot's label goes under the first series' bar, in the space kept for it.
                    if (i == 0 && !string.IsNullOrEmpty(b.label))
                        canvas.DrawText(b.label, b.X, YOrigin + LabelTextSize, labelPaint);

                    j++;
                }

                i++;


            }

            // A text that would overlap the text of the bar below it goes up, above that one.
            var textBelow = new Dictionary<int, float>();
            foreach (var t in texts)
            {
                float y = textBelow.TryGetValue(t.slot, out var below) ? Math.Min(t.y, below - LabelTextSize) : t.y;
                canvas.DrawText(t.text, t.x, y, labelPaint);
                textBelow[t.slot] = y;
            }
        }

        /// <summary>
        /// Inserts the Y position or overwrites it, creating the inner dictionary if it is missing.
        /// </summary>
        private void AddYPointToList(int entryIndex, int i, float y)
        {

            if (Ypoints.ContainsKey(entryIndex))
            {
                if (!Ypoints[entryIndex].ContainsKey(i))
                    Ypoints[entryIndex].Add(i, y);
                else
                    Ypoints[entryIndex][i] = y;

            }
            else
            {
                var d = new Dictionary<int, float>();
                d.Add(i, y);

                Ypoints.Add(entryIndex, d);
            }
        }

        private void DrawLegend(SKCanvas canvas, int width, int height)
        {
            // The legend starts at height / 1.2, so a height of 600 puts it at 500. Each name is
            // drawn next to a dot of its series' colour, one after the other.
            float Offset = (float)Math.Round(height / 1.2, 0);

            using var dot = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = SKColors.Red
            };

            using var paint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = SKColors.Black
            };

            paint.TextSize = 22;
            float x = 15;
            for (int n = 0; n < legendNames.Count; n++)
            {
                dot.Color = paintArray[n % paintArray.Length].Color;
                canvas.DrawCircle(x, Offset + 8, 10, dot);
                canvas.DrawText(legendNames[n], x + 20, Offset + 15, paint);
                x += 45 + paint.MeasureText(legendNames[n]);
            }
        }

    }
}
