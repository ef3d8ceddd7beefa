using System;

namespace SytaNix
{
    internal class LineClipper
    {
        private const int INSIDE = 0; // 0000
        private const int LEFT = 1;   // 0001
        private const int RIGHT = 2;  // 0010
        private const int BOTTOM = 4; // 0100
        private const int TOP = 8;    // 1000

        public double x_max = 10;
        public double y_max = 8;
        public double x_min = 4;
        public double y_min = 4;

        public LineClipper(float x1, float y1, float x2, float y2)
        {
            x_min = Math.Min(x1, x2);
            x_max = Math.Max(x1, x2);
            y_min = Math.Min(y1, y2);
            y_max = Math.Max(y1, y2);
        }
        private int computeCode(double x, double y)
        {
            // initialized as being inside
            var code = INSIDE;

            if (x < x_min)
                code |= LEFT;
            else if (x > x_max)
                code |= RIGHT;
            if (y < y_min)
                code |= BOTTOM;
            else if (y > y_max)
                code |= TOP;

            return code;
        }
        public bool cohenSutherlandClip(LineF line, out LineF clippedLine)
        {
            clippedLine = line;
            var x1 = line.X1;
            var y1 = line.Y1;
            var x2 = line.X2;
            var y2 = line.Y2;

            // compute region codes for P1, P2
            var code1 = computeCode(x1, y1);
            var code2 = computeCode(x2, y2);

            var accept = false;

            while (true)
            {
                // Both endpoints lie within rectangle
                if ((code1 | code2) == 0)
                {
                    accept = true;
                    break;
                }

                // Both endpoints are outside rectangle
                if ((code1 & code2) > 0)
                    break;

                // Some segment lies within the rectangle
                var code = code1 > 0 ? code1 : code2;

                double x = 0;
                double y = 0;

                // point is above the clip rectangle
                if ((code & TOP) > 0)
                {
                    x = x1 + (x2 - x1) * (y_max - y1) / (y2 - y1);
                    y = y_max;
                }

                // point is below the clip rectangle
                else if ((code & BOTTOM) > 0)
                {
                    x = x1 + (x2 - x1) * (y_min - y1) / (y2 - y1);
                    y = y_min;
                }

                // point is to the right of clip rectangle
                else if ((code & RIGHT) > 0)
                {
                    y = y1 + (y2 - y1) * (x_max - x1) / (x2 - x1);
                    x = x_max;
                }

                // point is to the left of clip rectangle
                else if ((code & LEFT) > 0)
                {
                    y = y1 + (y2 - y1) * (x_min - x1) / (x2 - x1);
                    x = x_min;
                }

                // Now intersection point x,y is found
                // We replace point outside clipping rectangle
                // by intersection point
                if (code == code1)
                {
                    x1 = x;
                    y1 = y;
                    code1 = computeCode(x1, y1);
                }
                else
                {
                    x2 = x;
                    y2 = y;
                    code2 = computeCode(x2, y2);
                }
            }
            if (accept)
            {
                clippedLine = new LineF() { X1 = x1, Y1 = y1, X2 = x2, Y2 = y2 };
                return true;
            }
            return false;
        }
        public bool Inside(LineF line)
        {
            var x1 = line.X1;
            var y1 = line.Y1;
            var x2 = line.X2;
            var y2 = line.Y2;

            // compute region codes for P1, P2
            var code1 = computeCode(x1, y1);
            var code2 = computeCode(x2, y2);

            // Some segment lies within the rectangle
            if (code1 == 0 || code2 == 0)
                return true;

            // Both endpoints are outside rectangle
            if ((code1 & code2) > 0)
                return false;

            var code = code1;

            double x = 0;
            double y = 0;

            // point is above the clip rectangle
            if ((code & TOP) > 0)
            {
                x = x1 + (x2 - x1) * (y_max - y1) / (y2 - y1);
                y = y_max;
            }

            // point is below the clip rectangle
            else if ((code & BOTTOM) > 0)
            {
                x = x1 + (x2 - x1) * (y_min - y1) / (y2 - y1);
                y = y_min;
            }

            // point is to the right of clip rectangle
            else if ((code & RIGHT) > 0)
            {
                y = y1 + (y2 - y1) * (x_max - x1) / (x2 - x1);
                x = x_max;
            }

            // point is to the left of clip rectangle
            else if ((code & LEFT) > 0)
            {
                y = y1 + (y2 - y1) * (x_min - x1) / (x2 - x1);
                x = x_min;
            }

            code1 = computeCode(x, y);
            if (code1 == 0)
                return true;
            // The first crossing lies outside, so the rest of the segment from there is tested.
            return Inside(new LineF() { X1 = x, Y1 = y, X2 = x2, Y2 = y2 });
        }
    }
}
