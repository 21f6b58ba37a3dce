/*
 * Converts System.Drawing colors between RGB, a Lab-like space and HSL, and adjusts one component
 * at a time. The HSL adjusters go RGB_to_HSL, change H, S or L, then HSL_to_RGB; ModifyLuminance
 * goes RGB2Lab, shifts L, then Lab2RGB. The nested HSL and Lab classes clamp every assigned
 * component to a fixed range, so out-of-range adjustments saturate rather than wrap. RGB2Lab also
 * bends dark and high-b results, so its L is never below 20 and its b never above 70. No state is
 * kept between calls.
 */
using System;
using System.Drawing;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// A class with static functions that 
    /// compute and convert between different colour systems such as
    ///     * LAB  ~
    ///     * RGB  ~
    ///     * HSL  
    /// </summary>
    public sealed class OKColorConverter
    {
        /// <summary>
        /// Limits applied in RGB2Lab: L below BLACK is raised to it while a and b are damped, and b
        /// is capped at YELLOW.
        /// </summary>
        private const double BLACK = 20;
        private const double YELLOW = 70;

        ///<summary>
        ///Initializes a new instance of the ColorConverter class
        ///</summary>
        public OKColorConverter()
        {
        }

        /// <summary>
        /// The integer is added to L, which the Lab setter clamps to 0..100; since RGB2Lab returns
        /// L of at least 20, even black starts from 20, and -30 on L 60 gives L 30.
        /// </summary>
        public static Color ModifyLuminance(Color c, int incLuminance)
        {
            var lab = RGB2Lab(c.R, c.G, c.B);
            lab.L += incLuminance;
            return Lab2RGB(lab.L, lab.a, lab.b);
        }

        #region HSL
        // HSL and Lab conversion

        public static Color SetBrightness(Color c, double brightness)
        {
            // Lightness is a 0..1 value clamped by the HSL setter; 0 gives black, 1 gives white.
            var hsl = RGB_to_HSL(c);
            hsl.L = brightness;
            return HSL_to_RGB(hsl);    
        }

        public static Color ModifyBrightness(Color c, double brightness)
        {
            var hsl = RGB_to_HSL(c);
            // Scales lightness: L 0.4 with factor 1.5 gives 0.6, and products above 1 clamp to 1.
            hsl.L = hsl.L * brightness;
            return HSL_to_RGB(hsl);  
        }

        public static Color SetSaturation(Color c, double Saturation)
        {
            var hsl = RGB_to_HSL(c);
            hsl.S = Saturation;
            return HSL_to_RGB(hsl);                                  
        }

        public static Color ModifySaturation(Color c, double Saturation)
        {
            var hsl = RGB_to_HSL(c);
            // Scaled saturation is clamped to 0..1 as well; factor 0 turns the color gray.
            hsl.S *= Saturation;
            return HSL_to_RGB(hsl);   
        }

        public static Color SetHue(Color c, double Hue)
        {
            var hsl = RGB_to_HSL(c);
            // Hue is a fraction of a full turn in 0..1, not degrees; 0.5 stands for 180°.
            hsl.H = Hue;
            return HSL_to_RGB(hsl);    
        }

        public static Color ModifyHue(Color c, double Hue)
        {
            var hsl = RGB_to_HSL(c);
            // Multiplies the hue fraction instead of adding to it: 0.25 times 2 gives 0.5, and
            // products above 1 clamp to 1.
            hsl.H *= Hue;
            return HSL_to_RGB(hsl);    
        }

        /// <summary>
        /// Expects R, G and B in 0..255; the weighted sums are divided by 255 and the white-point
        /// factors so each lies roughly in 0..1.
        /// </summary>
        public static Lab RGB2Lab(double R, double G, double B)
        {
            double X = 0.412453 * R + 0.357580 * G + 0.180423 * B;
            double Y = 0.212671 * R + 0.715160 * G + 0.072169 * B;
            double Z = 0.019334 * R + 0.119193 * G + 0.950227 * B;

            X /= (255 * 0.950456);
            Y /= 255;
            Z /= (255 * 1.088754);

            double xr, yr, zr, fY;
            // Above 0.008856 the cube root is taken, below it the linear segment; fY becomes
            // lightness on a 0..100 scale.
            if (Y > 0.008856)
            {
                yr = Math.Pow(Y, 1 / 3.0);
                fY = 116 * yr - 16;
            }
            else
            {
                yr = 7.787 * Y + 16 / 116.0;
                fY = 903.3 * Y;
            }
            if (X > 0.008856)
            {
                xr = Math.Pow(X, 1 / 3.0);
            }
            else
            {
                xr = 7.787 * X + 16 / 116.0;
            }
            if (Z > 0.008856)
            {
                zr = Math.Pow(Z, 1 / 3.0);
            }
            else
            {
                zr = 7.787 * Z + 16 / 116.0;
            }

            double fX = 500 * (xr - yr);
            double fZ = 200 * (yr - zr);

            // For fY 10, a and b are multiplied by exp(-2) ≈ 0.135 and L is raised to 20, so this
            // method never returns L below 20.
            if (fY < BLACK)
            {
                fX *= Math.Exp((fY - BLACK) / 5);
                fZ *= Math.Exp((fY - BLACK) / 5);
                fY = BLACK;
            }
            // b is capped here; the Lab setters then clamp L to 0..100 and a and b to -128..127.
            if (fZ > YELLOW)
            {
                fZ = YELLOW;
            }
            return new Lab
            {
                L = fY,
                a = fX,
                b = fZ,
            };
        }

        /// <summary>
        /// Inverts only the unadjusted part of RGB2Lab; its damping and capping are not undone.
        /// </summary>
        public static Color Lab2RGB(double L, double a, double b)
        {
            double xr; double yr; double zr; double fX; double fY; double fZ;

            // Tracing L 50: ((50+16)/116)^3 ≈ 0.184 becomes yr, and its cube root 0.569 is the
            // base to which a/500 is added and from which b/200 is taken.
            double sob_L = Math.Pow((L + 16) / 116, 3);
            if (sob_L < 0.008856)
            {
                sob_L = L / 903.3;
            }
            yr = sob_L;

            if (sob_L > 0.008856)
                 sob_L = Math.Pow(sob_L, 1.0 / 3.0);
            else
                 sob_L = 7.787 * sob_L + 16.0 / 116.0;

            fY = sob_L;

            fX = a / 500.0 + sob_L;

            // 0.206893 is about the cube root of 0.008856, so this picks between cube and linear
            // segment at the same split RGB2Lab uses.
            if (fX > 0.206893) 
                xr = Math.Pow(fX, 3);
            else
                xr = (fX - 16.00 / 116.00) / 7.787;

            fZ = sob_L - (b / 200.0);
            if (fZ > 0.206893) 
                zr = Math.Pow(fZ, 3);
            else
                zr = (fZ - 16.00 / 116.00) / 7.787;
            
            xr *= (255 * 0.950456);
            yr *= 255;
            zr *= (255 * 1.088754);

            double R = 3.240479 * xr - 1.53715 * yr - 0.498535 * zr;
            double G = -0.969256 * xr + 1.875992 * yr + 0.041556 * zr;
            double B = 0.055648 * xr - 0.204043 * yr + 1.057311 * zr;

            // Each channel is clamped to 0..255 and truncated by the int cast, so 254.9 gives 254
            // and out-of-range Lab values saturate.
            double Rf = (float)((R < 0) ? 0 : ((R > 255) ? 255 : R));
            double Gf = (float)((G < 0) ? 0 : ((G > 255) ? 255 : G));
            double Bf = (float)((B < 0) ? 0 : ((B > 255) ? 255 : B));

            return Color.FromArgb((int)Rf, (int)Gf, (int)Bf);
        }

        /// <summary>
        /// Every component is clamped to 0..1 on assignment; H is the hue as a fraction of a full
        /// turn.
        /// </summary>
        public class HSL
        {
            private double _h;
            private double _s;
            private double _l;

            public HSL()
            {
                _h = 0; _s = 0; _l = 0;
            }
            public double H
            {
                get { return _h; }
                set 
                { 
                    _h = value;
                    _h = _h > 1 ? 1 : (_h < 0 ? 0 : _h);
                }
            }
            public double S
            {
                get { return _s; }
                set
                {
                    _s = value;
                    _s = _s > 1 ? 1 : (_s < 0 ? 0 : _s);
                }
            }
            public double L
            {
                get { return _l; }
                set
                {
                    _l = value;
                    _l = _l > 1 ? 1 : (_l < 0 ? 0 : _l);
                }
            }
        }

        /// <summary>
        /// Components are clamped on assignment: L to 0..100, a and b to -128..127.
        /// </summary>
        public class Lab
        {
            private double _l;
            private double _a;
            private double _b;

            public Lab()
            {
                _l = 0; _a = 0; _b = 0;
            }
            public double L
            {
                get { return _l; }
                set
                {
                    _l = value;
                    _l = _l > 100 ? 100 : (_l < 0 ? 0 : _l);
                }
            }
            public double a
            {
                get { return _a; }
                set
                {
                    _a = value;
                    _a = _a > 127 ? 127 : (_a < -128 ? -128 : _a);
                }
            }
            public double b
            {
                get { return _b; }
                set
                {
                    _b = value;
                    _b = _b > 127 ? 127 : (_b < -128 ? -128 : _b);
                }
            }
        }

        public static Color HSL_to_RGB(HSL hsl)
        {
            double R = 0;
            double G = 0;
            double B = 0;
            // L 0 gives black, and S 0 gives a gray of lightness L; for example, L 0.5 gives
            // (127,127,127).
            if (hsl.L == 0)
            {
                R = G = B = 0;
            }
            else if (hsl.S == 0)
            {
                R = G = B = hsl.L;
            }
            else
            {
                double temp1, temp2;
                var temp3 = new double[3];

                // Trace H 0, S 1, L 0.5: temp2 is 1 and temp1 is 0; offsets 1/3, 0 and -1/3
                // (wrapped to 2/3) map to 1, 0 and 0, giving pure red (255,0,0).
                temp2 = hsl.L <= 0.5 ? hsl.L * (1.0 + hsl.S) : hsl.L + hsl.S - hsl.L * hsl.S;
                temp1 = 2.0 * hsl.L - temp2;

                temp3[0] = hsl.H + (1.0 / 3.0);
                temp3[1] = hsl.H;
                temp3[2] = hsl.H - (1.0 / 3.0);

                for (int i = 0; i < 3; i++)
                {
                    if (temp3[i] < 0)
                        temp3[i] += 1;
                    if (temp3[i] > 1)
                        temp3[i] -= 1;

                    // Piecewise curve: rising below 1/6, top value below 1/2, falling below 2/3,
                    // bottom value otherwise.
                    if (6 * temp3[i] < 1)
                        temp3[i] = temp1 + (temp2 - temp1) * temp3[i] * 6;
                    else if (2 * temp3[i] < 1)
                        temp3[i] = temp2;
                    else if (3 * temp3[i] < 2)
                        temp3[i] = (temp1 + (temp2 - temp1) * ((2.0 / 3.0) - temp3[i]) * 6);
                    else
                        temp3[i] = temp1;
                }
                R = temp3[0];
                G = temp3[1];
                B = temp3[2];
            }
            // Scaled by 255 and truncated, so 0.5 gives 127.
            return Color.FromArgb((int)(255 * R), (int)(255 * G), (int)(255 * B));
        }

        public static HSL RGB_to_HSL(Color c)
        {
            // GetHue returns degrees, scaled here to 0..1; GetBrightness and GetSaturation already
            // lie in 0..1.
            return new HSL()
            {
                H = (double)c.GetHue() / 360.0D,
                L = c.GetBrightness(),
                S = c.GetSaturation()
            };
        }
        #endregion
    }
}
