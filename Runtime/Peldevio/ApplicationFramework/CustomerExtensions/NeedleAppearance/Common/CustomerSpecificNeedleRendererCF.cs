/*
 * Draws a circular-meter needle as a set of outlined and filled parts. Each part is built from
 * points in a needle-local frame, measured in fractions of the meter width. Every part method
 * follows the same path: it builds a Point array from info.Width times n/scaleParts (or
 * n/(2*scaleParts) for half steps), rotates each point by the needle angle with the inherited
 * GetRotatedPoint, and shifts the whole array into meter position through ApplyOffset. It then
 * fills and/or strokes the array with the brush colour and pens carried by ICircularMeterInfo.
 * DrawCorkScrew runs every part at the angle in FilterLowPass with 100 as scaleParts, in a fixed
 * order so later parts draw over earlier ones. Several parts share exact local vertices, and they
 * join up only while those coordinates stay equal.
 */
using System.Drawing;

using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.CustomerExtensions.NeedleAppearance.Common
{
    /// <summary>
    /// Abstract renderer that adds the cork-screw needle to the common needle renderer;
    /// GetRotatedPoint and ApplyOffsetOnPoints are inherited from CommonNeedleRendererCF.
    /// </summary>
    public abstract class CustomerSpecificNeedleRendererCF : CommonNeedleRendererCF
    {
        /// <summary>
        /// Draws the whole needle with info.FilterLowPass as its angle and the width split into 100
        /// units, so one unit is Width/100 pixels: with Width 200 a unit is 2 pixels.
        /// </summary>
        protected void DrawCorkScrew(OffscreenGraphics g, ICircularMeterInfo info)
        {
            double filterlow = info.FilterLowPass;
            // The arrow, back frame and two filled fields come first and the outline-only parts
            // after, so the later fills can cover only strokes of the arrow and the back frame;
            // reordering the calls changes which strokes stay visible where parts meet.
            this.DrawHugeFrontArrow(g, filterlow, 100, info);
            this.DrawBackRectangle(g, filterlow, 100, info);
            this.DrawBackUpperFilledField(g, filterlow, 100, info);
            this.DrawBackLowerFilledField(g, filterlow, 100, info);
            this.DrawMainBody(g, filterlow, 100, info);
            this.DrawBackMainBody(g, filterlow, 100, info);
            this.DrawLemonPart(g, filterlow, 100, info);
            this.DrawBackUpperScrew(g, filterlow, 100, info);
            this.DrawBackLowerScrew(g, filterlow, 100, info);
        }

        /// <summary>
        /// With scaleParts 100 the vertices sit at x 18, 15.5, 34, 15.5 units and y 0, 5.5, 0,
        /// -5.5, so the shape is an arrowhead pointing along +x with its back edge notched in at x
        /// 18. All part methods use integer division, so a scaleParts of 0 throws
        /// DivideByZeroException.
        /// </summary>
        protected void DrawHugeFrontArrow(OffscreenGraphics g, double needleAngle, 
                                          int scaleParts, ICircularMeterInfo info)
        {
            Point[] points = new Point[4];
            // Multiplying by Width before dividing keeps precision; with Width 150 the top point's
            // x is 150*31/200 = 4650/200 = 23, with the .25 truncated.
            points[0] = GetRotatedPoint(
                new System.Drawing.Point(
                info.Width * 18 / scaleParts, 
                0), needleAngle); // right

            points[1] = GetRotatedPoint(
                new System.Drawing.Point(
                info.Width * 31 / (scaleParts * 2), 
                info.Width * 11 / (scaleParts * 2)), needleAngle); // top

            points[2] = GetRotatedPoint(
                new System.Drawing.Point(
                info.Width * 34 / scaleParts, 
                0), needleAngle); // left

            // With Width 150 this gives -1650/200 = -8 and the top point gets +8, because C#
            // integer division truncates toward zero, so mirrored points stay exactly mirrored.
            points[3] = GetRotatedPoint(
                new System.Drawing.Point(
                info.Width * 31 / (scaleParts * 2), 
                -info.Width * 11 / (scaleParts * 2)), needleAngle); // bottom

            // Rotation has already been applied to every point; the offset comes last, and the
            // same array is used for drawing right after.
            ApplyOffset(points, info);

            // The fill goes down before the edges, so the outline stays visible on top of the
            // indicator's StartColor.
            g.FillPolygon(g.CreateSolidBrush(info.IndicatorColor.StartColor), points);

            // The pens alternate around the shape: edges 0→1 and 2→3 use LighterPen, edges 1→2 and
            // 3→0 use DarkerPen.
            g.DrawLine(info.LighterPen, points[0].X, points[0].Y, points[1].X, points[1].Y);//1
            g.DrawLine(info.DarkerPen, points[1].X, points[1].Y, points[2].X, points[2].Y); //2
            g.DrawLine(info.LighterPen, points[2].X, points[2].Y, points[3].X, points[3].Y);//1
            g.DrawLine(info.DarkerPen, points[3].X, points[3].Y, points[0].X, points[0].Y); //2
        }

        /// <summary>
        /// The 17 points are stroked as an open polyline from 0 to 16, with no segment from 16 back
        /// to 0. The path has straight sides at y ±8 from x -10 to 8, a rounded front cap reaching
        /// x 15, and a tail ending at (-16.5, -5.5). A separate bar joins point 1 to point 14 at x
        /// -13, from y 6 to -6.
        /// </summary>
        protected void DrawMainBody(OffscreenGraphics g, double needleAngle, 
                                    int scaleParts, ICircularMeterInfo info)
        {
            Point[] cs = new Point[17];

            cs[0] = GetRotatedPoint(new System.Drawing.Point(
                info.Width * -14 / scaleParts,
                info.Width * 5 / scaleParts), needleAngle); // B0.1
            cs[1] = GetRotatedPoint(new System.Drawing.Point(
                info.Width * -13 / scaleParts,
                info.Width * 6 / scaleParts), needleAngle); // B0.2
            // (-10, 8) is also the last point of DrawBackRectangle, which is where the back frame
            // meets this body.
            cs[2] = GetRotatedPoint(new System.Drawing.Point(
                info.Width * -10 / scaleParts,
                info.Width * 8 / scaleParts), needleAngle); // B0.3

            cs[3] = GetRotatedPoint(new System.Drawing.Point(
                info.Width * 8 / scaleParts,
                info.Width * 8 / scaleParts), needleAngle);  // B0.4
            // A half-unit step: 15/(2*scaleParts) is 7.5 units, and with Width 100 it truncates to
            // 1500/200 = 7 pixels.
            cs[4] = GetRotatedPoint(new System.Drawing.Point(
                info.Width * 10 / scaleParts,
                info.Width * 15 / (scaleParts * 2)), needleAngle); // B0.5
            cs[5] = GetRotatedPoint(new System.Drawing.Point(
                info.Width * 12 / scaleParts,
                info.Width * 6 / scaleParts), needleAngle); // B0.6
            cs[6] = GetRotatedPoint(new System.Drawing.Point(
                info.Width * 14 / scaleParts,
                info.Width * 4 / scaleParts), needleAngle); // B0.7
            cs[7] = GetRotatedPoint(new System.Drawing.Point(
                info.Width * 15 / scaleParts,
                info.Width * 1 / scaleParts), needleAngle); // B0.8
            cs[8] = GetRotatedPoint(new System.Drawing.Point(
                info.Width * 15 / scaleParts,
                -info.Width * 1 / scaleParts), needleAngle); // B0.9
            cs[9] = GetRotatedPoint(new System.Drawing.Point(
                info.Width * 14 / scaleParts,
                -info.Width * 4 / scaleParts), needleAngle); // B0.10
            cs[10] = GetRotatedPoint(new System.Drawing.Point(
                info.Width * 12 / scaleParts,
                -info.Width * 6 / scaleParts), needleAngle); // B0.11
            cs[11] = GetRotatedPoint(new System.Drawing.Point(
                info.Width * 10 / scaleParts,
                -info.Width * 15 / (scaleParts * 2)), needleAngle); // B0.12
            cs[12] = GetRotatedPoint(new System.Drawing.Point(
                info.Width * 8 / scaleParts,
                -info.Width * 8 / scaleParts), needleAngle); // B0.13

            // (-10, -8) matches the first point of DrawBackRectangle.
            cs[13] = GetRotatedPoint(new System.Drawing.Point(
                info.Width * -10 / scaleParts,
                -info.Width * 8 / scaleParts), needleAngle); // B0.14
            cs[14] = GetRotatedPoint(new System.Drawing.Point(
                info.Width * -13 / scaleParts,
                -info.Width * 6 / scaleParts), needleAngle); // B0.15
            cs[15] = GetRotatedPoint(new System.Drawing.Point(
                info.Width * -14 / scaleParts,
                -info.Width * 11 / (scaleParts * 2)), needleAngle); // B0.16
            // (-16.5, -5.5) is the same local point as LemonPart's point 14, so the body's tail
            // ends on the lemon outline.
            cs[16] = GetRotatedPoint(new System.Drawing.Point(
                info.Width * -33 / (scaleParts * 2),
                -info.Width * 11 / (scaleParts * 2)), needleAngle); // B0.17

            ApplyOffset(cs, info);

            g.DrawLine(info.ThickerLightPen, cs[0].X, cs[0].Y, cs[1].X, cs[1].Y);//4
            g.DrawLine(info.ThickerLightPen, cs[1].X, cs[1].Y, cs[2].X, cs[2].Y);//5
            g.DrawLine(info.ThickerLightPen, cs[2].X, cs[2].Y, cs[3].X, cs[3].Y);//6
            g.DrawLine(info.ThickerLightPen, cs[3].X, cs[3].Y, cs[4].X, cs[4].Y);//7
            g.DrawLine(info.ThickerLightPen, cs[4].X, cs[4].Y, cs[5].X, cs[5].Y);//8
            g.DrawLine(info.ThickerLightPen, cs[5].X, cs[5].Y, cs[6].X, cs[6].Y);//9
            g.DrawLine(info.ThickerLightPen, cs[6].X, cs[6].Y, cs[7].X, cs[7].Y);//10
            g.DrawLine(info.ThickerLightPen, cs[7].X, cs[7].Y, cs[8].X, cs[8].Y);//11
            g.DrawLine(info.ThickerLightPen, cs[8].X, cs[8].Y, cs[9].X, cs[9].Y);//12
            g.DrawLine(info.ThickerLightPen, cs[9].X, cs[9].Y, cs[10].X, cs[10].Y);//13
            g.DrawLine(info.ThickerLightPen, cs[10].X, cs[10].Y, cs[11].X, cs[11].Y);//14
            g.DrawLine(info.ThickerLightPen, cs[11].X, cs[11].Y, cs[12].X, cs[12].Y);//15
            g.DrawLine(info.ThickerLightPen, cs[12].X, cs[12].Y, cs[13].X, cs[13].Y);//16

            g.DrawLine(info.ThickerLightPen, cs[13].X, cs[13].Y, cs[14].X, cs[14].Y);//17
            g.DrawLine(info.ThickerLightPen, cs[14].X, cs[14].Y, cs[15].X, cs[15].Y);//18
            // Last polyline segment; the cross bar between points 1 and 14 is drawn after it.
            g.DrawLine(info.ThickerLightPen, cs[15].X, cs[15].Y, cs[16].X, cs[16].Y);//19

            //inner line
            g.DrawLine(info.ThickerLightPen, cs[1].X, cs[1].Y, cs[14].X, cs[14].Y);//20
        }

        /// <summary>
        /// Strokes the rounded back cap as an open polyline. It runs from (-20.5, -5) around x -24
        /// to (-18, 5.5), plus a bar from point 1 to point 8 across x -21 at y ±5.
        /// </summary>
        protected void DrawBackMainBody(OffscreenGraphics g, double needleAngle, int scaleParts, ICircularMeterInfo info)
        {
            Point[] cs = new Point[11];
            // Point 0 equals LemonPart's point 2, point 9 (-19, 5) equals BackLowerScrew's point
            // 0, and point 10 (-18, 5.5) equals LemonPart's point 6; these shared values tie the
            // cap to its neighbours.
            cs[0] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 41 / (scaleParts * 2),
                -info.Width * 5 / scaleParts), needleAngle); // 0
            cs[1] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 21 / scaleParts,
                -info.Width * 5 / scaleParts), needleAngle); // 1
            cs[2] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 45 / (scaleParts * 2),
                -info.Width * 4 / scaleParts), needleAngle); // 2
            cs[3] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 47 / (scaleParts * 2),
                -info.Width * 2 / scaleParts), needleAngle); // 3

            // Width/(scaleParts*2) is half a unit with no multiplier. At scaleParts 100, any Width
            // below 200 truncates it to 0, so points 4 and 5 coincide and segment 4→5 has zero
            // length; at Width 400 they sit 2 pixels either side of the axis.
            cs[4] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 24 / scaleParts,
                -info.Width / (scaleParts * 2)), needleAngle); // 4
            cs[5] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 24 / scaleParts,
                info.Width / (scaleParts * 2)), needleAngle); // 5

            cs[6] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 47 / (scaleParts * 2),
                info.Width * 2 / scaleParts), needleAngle); // 6
            cs[7] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 45 / (scaleParts * 2),
                info.Width * 4 / scaleParts), needleAngle); // 7
            cs[8] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 21 / scaleParts,
                info.Width * 5 / scaleParts), needleAngle); // 8
            cs[9] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 19 / scaleParts,
                info.Width * 5 / scaleParts), needleAngle); // 9
            cs[10] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 18 / scaleParts,
                info.Width * 11 / (scaleParts * 2)), needleAngle); // 10

            ApplyOffset(cs, info);

            g.DrawLine(info.ThickerLightPen, cs[0].X, cs[0].Y, cs[1].X, cs[1].Y);//1
            g.DrawLine(info.ThickerLightPen, cs[1].X, cs[1].Y, cs[2].X, cs[2].Y);//2
            g.DrawLine(info.ThickerLightPen, cs[2].X, cs[2].Y, cs[3].X, cs[3].Y);//3
            g.DrawLine(info.ThickerLightPen, cs[3].X, cs[3].Y, cs[4].X, cs[4].Y);//4
            g.DrawLine(info.ThickerLightPen, cs[4].X, cs[4].Y, cs[5].X, cs[5].Y);//5
            g.DrawLine(info.ThickerLightPen, cs[5].X, cs[5].Y, cs[6].X, cs[6].Y);//6
            g.DrawLine(info.ThickerLightPen, cs[6].X, cs[6].Y, cs[7].X, cs[7].Y);//7
            g.DrawLine(info.ThickerLightPen, cs[7].X, cs[7].Y, cs[8].X, cs[8].Y);//8
            g.DrawLine(info.ThickerLightPen, cs[8].X, cs[8].Y, cs[9].X, cs[9].Y);//9
            g.DrawLine(info.ThickerLightPen, cs[9].X, cs[9].Y, cs[10].X, cs[10].Y);//10

            g.DrawLine(info.ThickerLightPen, cs[1].X, cs[1].Y, cs[8].X, cs[8].Y);//42
        }

        /// <summary>
        /// Strokes a closed 16-point outline, the only outline-only part whose last point joins
        /// back to its first. The outer side runs near x -20.5 and the inner side between x -14 and
        /// -16.5, spanning y -8 to 8.
        /// </summary>
        protected void DrawLemonPart(OffscreenGraphics g, double needleAngle, int scaleParts, ICircularMeterInfo info)
        {
            Point[] l = new Point[16];
            // (-19.5, -8) is also the start of the upper screw's polyline.
            l[0] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 39 / (scaleParts * 2),
                -info.Width * 8 / scaleParts), needleAngle); // 0
            l[1] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 41 / (scaleParts * 2),
                -info.Width * 6 / scaleParts), needleAngle); // 1
            l[2] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 41 / (scaleParts * 2),
                -info.Width * 5 / scaleParts), needleAngle); // 2
            l[3] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 41 / (scaleParts * 2),
                -info.Width * 2 / scaleParts), needleAngle); // 3
            // Info.Width / scaleParts has no multiplier, so it is exactly one truncated unit: with
            // Width 150 it is 1 pixel.
            l[4] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 20 / scaleParts,
                info.Width / scaleParts), needleAngle); // 4
            l[5] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 19 / scaleParts,
                info.Width * 4 / scaleParts), needleAngle); // 5
            l[6] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 18 / scaleParts,
                info.Width * 11 / (scaleParts * 2)), needleAngle); // 6
            l[7] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 33 / (scaleParts * 2),
                info.Width * 7 / scaleParts), needleAngle); // 7
            l[8] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 29 / (scaleParts * 2),
                info.Width * 8 / scaleParts), needleAngle); // 8
            l[9] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 14 / scaleParts,
                info.Width * 6 / scaleParts), needleAngle); // 9
            l[10] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 14 / scaleParts,
                info.Width * 4 / scaleParts), needleAngle); // 10
            l[11] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 29 / (scaleParts * 2),
                info.Width * 2 / scaleParts), needleAngle); // 11
            l[12] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 15 / scaleParts,
                -info.Width / scaleParts), needleAngle); // 12
            l[13] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 16 / scaleParts,
                -info.Width * 4 / scaleParts), needleAngle); // 13
            l[14] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 33 / (scaleParts * 2),
                -info.Width * 11 / (scaleParts * 2)), needleAngle); // 14
            l[15] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 18 / scaleParts,
                -info.Width * 7 / scaleParts), needleAngle); // 15

            ApplyOffset(l, info);

            g.DrawLine(info.ThickerLightPen, l[0].X, l[0].Y, l[1].X, l[1].Y);//4
            g.DrawLine(info.ThickerLightPen, l[1].X, l[1].Y, l[2].X, l[2].Y);//5
            g.DrawLine(info.ThickerLightPen, l[2].X, l[2].Y, l[3].X, l[3].Y);//6
            g.DrawLine(info.ThickerLightPen, l[3].X, l[3].Y, l[4].X, l[4].Y);//7
            g.DrawLine(info.ThickerLightPen, l[4].X, l[4].Y, l[5].X, l[5].Y);//8
            g.DrawLine(info.ThickerLightPen, l[5].X, l[5].Y, l[6].X, l[6].Y);//9
            g.DrawLine(info.ThickerLightPen, l[6].X, l[6].Y, l[7].X, l[7].Y);//10
            g.DrawLine(info.ThickerLightPen, l[7].X, l[7].Y, l[8].X, l[8].Y);//11
            g.DrawLine(info.ThickerLightPen, l[8].X, l[8].Y, l[9].X, l[9].Y);//12
            g.DrawLine(info.ThickerLightPen, l[9].X, l[9].Y, l[10].X, l[10].Y);//13
            g.DrawLine(info.ThickerLightPen, l[10].X, l[10].Y, l[11].X, l[11].Y);//14
            g.DrawLine(info.ThickerLightPen, l[11].X, l[11].Y, l[12].X, l[12].Y);//15
            g.DrawLine(info.ThickerLightPen, l[12].X, l[12].Y, l[13].X, l[13].Y);//16

            g.DrawLine(info.ThickerLightPen, l[13].X, l[13].Y, l[14].X, l[14].Y);//17
            g.DrawLine(info.ThickerLightPen, l[14].X, l[14].Y, l[15].X, l[15].Y);//18
            // This closing segment makes the loop; without it the outline would end open at point
            // 15.
            g.DrawLine(info.ThickerLightPen, l[15].X, l[15].Y, l[0].X, l[0].Y);//19
        }

        /// <summary>
        /// Fills and outlines a thin quadrilateral from x -10 to -24, lying between y -19 and -22.
        /// Its points 0 and 3 equal DrawBackRectangle's points 1 and 2, so the field sits along
        /// that frame edge. Short edges 0→1 and 2→3 use ThickerLightPen and the long edges use
        /// LighterPen.
        /// </summary>
        protected void DrawBackUpperFilledField(OffscreenGraphics g, double needleAngle, 
                                                int scaleParts, ICircularMeterInfo info)
        {
            Point[] BUFF = new Point[4];
            //Point 0 Needle inner
            BUFF[0] = GetRotatedPoint(new System.Drawing.Point(
                info.Width * -10 / scaleParts,
                info.Width * -19 / scaleParts), needleAngle);
            //Point 1 Top Outer
            BUFF[1] = GetRotatedPoint(new System.Drawing.Point(
                info.Width * -10 / scaleParts,
                info.Width * -22 / scaleParts), needleAngle);
            //Point 2 Left Outer
            BUFF[2] = GetRotatedPoint(new System.Drawing.Point(
                info.Width * -24 / scaleParts,
                info.Width * -41 / (scaleParts * 2)), needleAngle);
            //Point 3 Left Inner scale marker
            BUFF[3] = GetRotatedPoint(new System.Drawing.Point(
                info.Width * -24 / scaleParts,
                info.Width * -39 / (scaleParts * 2)), needleAngle);

            ApplyOffset(BUFF, info);

            // The fill is drawn after DrawBackRectangle in DrawCorkScrew, so it can cover that
            // frame's stroke along the shared edge; the outlines below are drawn again on top.
            g.FillPolygon(g.CreateSolidBrush(info.IndicatorColor.StartColor), BUFF);

            g.DrawLine(info.ThickerLightPen, BUFF[0].X, BUFF[0].Y, BUFF[1].X, BUFF[1].Y);
            g.DrawLine(info.LighterPen, BUFF[1].X, BUFF[1].Y, BUFF[2].X, BUFF[2].Y);

            g.DrawLine(info.ThickerLightPen, BUFF[2].X, BUFF[2].Y, BUFF[3].X, BUFF[3].Y);
            g.DrawLine(info.LighterPen, BUFF[3].X, BUFF[3].Y, BUFF[0].X, BUFF[0].Y);
        }

        /// <summary>
        /// The y-mirror of the upper field: point 2 sits at y 20.5 and point 3 at 19.5, and points
        /// 0 and 3 equal DrawBackRectangle's points 4 and 3. Unlike the upper field, the long edge
        /// 1→2 is stroked with DarkerPen.
        /// </summary>
        protected void DrawBackLowerFilledField(OffscreenGraphics g, double needleAngle, 
                                                int scaleParts, ICircularMeterInfo info)
        {
            Point[] BLFF = new Point[4];
            //Point 0 Needle inner
            BLFF[0] = GetRotatedPoint(new System.Drawing.Point(//B0.1
                info.Width * -10 / scaleParts,
                info.Width * 19 / scaleParts), needleAngle);
            //Point 1 Lower Outer
            BLFF[1] = GetRotatedPoint(new System.Drawing.Point(//B0.2
                info.Width * -10 / scaleParts,
                info.Width * 22 / scaleParts), needleAngle);
            //Point 2 Left Inner scale marker
            BLFF[2] = GetRotatedPoint(new System.Drawing.Point(//B0.3
                info.Width * -24 / scaleParts,
                info.Width * 41 / (scaleParts * 2)), needleAngle);
            //Point 3 Left Outer            
            BLFF[3] = GetRotatedPoint(new System.Drawing.Point(//B0.4
                info.Width * -24 / scaleParts,
                info.Width * 39 / (scaleParts * 2)), needleAngle);

            ApplyOffset(BLFF, info);

            g.FillPolygon(g.CreateSolidBrush(info.IndicatorColor.StartColor), BLFF);

            g.DrawLine(info.ThickerLightPen, BLFF[0].X, BLFF[0].Y, BLFF[1].X, BLFF[1].Y);
            g.DrawLine(info.DarkerPen, BLFF[1].X, BLFF[1].Y, BLFF[2].X, BLFF[2].Y);
            g.DrawLine(info.ThickerLightPen, BLFF[2].X, BLFF[2].Y, BLFF[3].X, BLFF[3].Y);
            g.DrawLine(info.LighterPen, BLFF[3].X, BLFF[3].Y, BLFF[0].X, BLFF[0].Y);
        }

        /// <summary>
        /// Strokes an open bracket through six points: from (-10, -8) out to (-10, -19), back to
        /// (-24, -19.5), across to (-24, 19.5), forward to (-10, 19) and in to (-10, 8). No segment
        /// joins point 5 to point 0, so the frame stays open at the front where the main body's
        /// sides at y ±8 attach.
        /// </summary>
        protected void DrawBackRectangle(OffscreenGraphics g, double needleAngle, 
                                         int scaleParts, ICircularMeterInfo info)
        {
            Point[] BR = new Point[6];
            BR[0] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 10 / scaleParts,
                -info.Width * 8 / scaleParts), needleAngle); //B1
            BR[1] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 10 / scaleParts,
                -info.Width * 19 / scaleParts), needleAngle); //B1
            BR[2] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 24 / scaleParts,
                -info.Width * 39 / (scaleParts * 2)), needleAngle); //B2
            BR[3] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 24 / scaleParts,
                info.Width * 39 / (scaleParts * 2)), needleAngle); //B3
            BR[4] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 10 / scaleParts,
                info.Width * 19 / scaleParts), needleAngle); //B3
            BR[5] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 10 / scaleParts,
                info.Width * 8 / scaleParts), needleAngle); //B3

            ApplyOffset(BR, info);

            g.DrawLine(info.ThickerLightPen, BR[0].X, BR[0].Y, BR[1].X, BR[1].Y);//6
            g.DrawLine(info.ThickerLightPen, BR[1].X, BR[1].Y, BR[2].X, BR[2].Y);//7
            g.DrawLine(info.ThickerLightPen, BR[2].X, BR[2].Y, BR[3].X, BR[3].Y);//8
            g.DrawLine(info.ThickerLightPen, BR[3].X, BR[3].Y, BR[4].X, BR[4].Y);//9
            g.DrawLine(info.ThickerLightPen, BR[4].X, BR[4].Y, BR[5].X, BR[5].Y);//10
        }

        /// <summary>
        /// The points are assigned out of index order, but the lines follow index order 0→5, so the
        /// array index alone defines the path. It starts at LemonPart's point (-19.5, -8), goes out
        /// to y -17.5 and -18 between x -20.5 and -13.5, and comes back in to (-15, -5.5). All six
        /// entries are assigned; an unassigned one would stay at the default (0, 0).
        /// </summary>
        protected void DrawBackUpperScrew(OffscreenGraphics g, double needleAngle, 
                                          int scaleParts, ICircularMeterInfo info)
        {
            Point[] buppers = new Point[6];
            buppers[1] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 41 / (scaleParts * 2),
                -info.Width * 35 / (scaleParts * 2)), needleAngle); //B6
            buppers[2] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 20 / scaleParts,
                -info.Width * 18 / scaleParts), needleAngle); //B6
            buppers[0] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 39 / (scaleParts * 2),
                -info.Width * 8 / scaleParts), needleAngle); //B7
            buppers[4] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 27 / (scaleParts * 2),
                -info.Width * 35 / (scaleParts * 2)), needleAngle); //B8
            buppers[3] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 14 / scaleParts,
                -info.Width * 18 / scaleParts), needleAngle); //B9
            buppers[5] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 15 / scaleParts,
                -info.Width * 11 / (scaleParts * 2)), needleAngle); //B10

            ApplyOffset(buppers, info);

            g.DrawLine(info.ThickerLightPen, buppers[0].X, buppers[0].Y, buppers[1].X, buppers[1].Y);//11
            g.DrawLine(info.ThickerLightPen, buppers[1].X, buppers[1].Y, buppers[2].X, buppers[2].Y);//21
            g.DrawLine(info.ThickerLightPen, buppers[2].X, buppers[2].Y, buppers[3].X, buppers[3].Y);//23
            g.DrawLine(info.ThickerLightPen, buppers[3].X, buppers[3].Y, buppers[4].X, buppers[4].Y);//24
            g.DrawLine(info.ThickerLightPen, buppers[4].X, buppers[4].Y, buppers[5].X, buppers[5].Y);//52
        }

        /// <summary>
        /// As with the upper screw, the index order, not the assignment order, defines the path. It
        /// starts at (-19, 5), the point shared with BackMainBody's point 9, loops out to y 17.5
        /// and 18, and ends at (-15, 8).
        /// </summary>
        protected void DrawBackLowerScrew(OffscreenGraphics g, double needleAngle, 
                                          int scaleParts, ICircularMeterInfo info)
        {
            Point[] blowers = new Point[6];
            blowers[1] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 41 / (scaleParts * 2),
                info.Width * 35 / (scaleParts * 2)), needleAngle);
            blowers[4] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 27 / (scaleParts * 2),
                info.Width * 35 / (scaleParts * 2)), needleAngle);
            blowers[3] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 14 / scaleParts,
                info.Width * 18 / scaleParts), needleAngle);
            blowers[2] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 20 / scaleParts,
                info.Width * 18 / scaleParts), needleAngle);
            blowers[0] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 19 / scaleParts,
                info.Width * 5 / scaleParts), needleAngle);
            blowers[5] = GetRotatedPoint(new System.Drawing.Point(
                -info.Width * 15 / scaleParts,
                info.Width * 8 / scaleParts), needleAngle);

            ApplyOffset(blowers, info);

            g.DrawLine(info.ThickerLightPen, blowers[0].X, blowers[0].Y, blowers[1].X, blowers[1].Y);//4
            g.DrawLine(info.ThickerLightPen, blowers[1].X, blowers[1].Y, blowers[2].X, blowers[2].Y);//5
            g.DrawLine(info.ThickerLightPen, blowers[2].X, blowers[2].Y, blowers[3].X, blowers[3].Y);//6
            g.DrawLine(info.ThickerLightPen, blowers[3].X, blowers[3].Y, blowers[4].X, blowers[4].Y);//9
            g.DrawLine(info.ThickerLightPen, blowers[4].X, blowers[4].Y, blowers[5].X, blowers[5].Y);//27
        }

        /// <summary>
        /// Forwards the meter's width, height, left and top to the inherited ApplyOffsetOnPoints.
        /// Every caller draws from the same array afterwards, so the shift has to land in the array
        /// itself; each part method calls this only after all of its points are rotated.
        /// </summary>
        private void ApplyOffset(Point[] points, ICircularMeterInfo info)
        {
            ApplyOffsetOnPoints(points, info.Width, info.Height, info.Left, info.Top);
        }

    }
}
