/*
 * Formats numbers and converts millimetres to inches. ToStringP prints values with '.' as the
 * decimal point, and roundnum trims floating-point noise by reformatting and reparsing. dec2frac
 * rounds a decimal to the nearest sixty-fourth and reduces it to a whole number plus a fraction
 * using gcd2. mis2inches combines these into decimal, fractional and feet-and-inches strings.
 */
using System;

namespace DalleLor
{
    class InchResult
    {
        public string decimalInches;
        public string inchesFraction;
        public string inchesFeet;

        public InchResult(string decInc, string incFrac, string incFeet)
        {
            this.decimalInches = decInc;
            this.inchesFraction = incFrac;
            this.inchesFeet     = incFeet;
        }
    }
    class InchConverter
    {
        public static string ToStringP(double v, int dec = -1)
        {
            if (dec >=0)
            {
                // With dec '#' places the text has at most dec decimals and no trailing zeros: dec
                // 2 gives "0.##", so 3.14159 prints "3.14" and 2.5 prints "2.5"; dec 0 rounds to a
                // whole number. The Replace turns a comma decimal separator into '.'.
                string p = (dec > 0) ? "0." + new String('#', dec) : "0";
                return v.ToString(p).Replace(',', '.');
            }
            else
            {
                return v.ToString().Replace(',', '.');
                
            }
        }

        private static bool numValid(double x)
        {
            return (Math.Abs(x) > 0.00001);
        }
        private static double gcd(double a, double b)
        {
            if (numValid(b))
            {
                return a;
            }
            else
                return gcd(b, (a % b));
        }
        /// <summary>
        /// Euclid's algorithm on doubles: gcd2(375, 1000, false) steps through (1000,375),
        /// (375,250), (250,125) and (125,0), then returns 125. With f set it stops once b is at
        /// most 1; otherwise it stops once b is within 1e-5 of zero.
        /// </summary>
        private static double gcd2(double a, double b,bool f)
        {
            if (f)
            {
                if ((b) <= 1)
                    return a;

            }
            else
            {
                if (!(numValid(b)))
                    return a;
            }
            return gcd2(b, (a % b),f);
        }
        public static double roundresult(double x)
        {
            return roundnum(x, 10);
        }
        /// <summary>
        /// Rounds x to p+1 decimals by formatting. It then strips trailing zeros, and a bare '.',
        /// before any exponent and parses the text back with the invariant culture, so roundnum(0.1
        /// + 0.2, 10) yields 0.3. Unparseable text yields 0.
        /// </summary>
        public static double roundnum(double x, int p)
        {
            string str2 = ToStringP(x,p+1);
            int expo = str2.IndexOf('e');
            if (expo==-1)
                expo = str2.Length;
            int pdec = str2.IndexOf('.');
            if ((expo > pdec) && (pdec!=-1))
            {
                //siamo in notazione decimale 0.00000016875, in cui le ultime cifre sono i decimali con i valori 'inutili'
                while (expo > 0)
                {
                    // togliamo i decimali
                    if (str2[--expo] == '0')
                        str2 = removeAt(str2, expo);
                    else
                        break;
                }
                if (str2[expo] == '.')
                    str2 = removeAt(str2, expo);
            }
            double ris = 0;
            Double.TryParse(str2, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out ris);
            return ris;
        }
        private static string removeAt(string s, int i)
        {
            return s.Substring(0, i) + s.Substring(i + 1);
        }
        private static int digits_after_period(double x)
        {
            string xString = x.ToString(System.Globalization.CultureInfo.InvariantCulture);
            int posOfPeriod = xString.IndexOf('.');
            // Without a '.', IndexOf gives -1 and the count becomes the whole string length, so
            // "3" gives 1.
            int digitsAfterPeriod = (xString.Length - posOfPeriod) - 1;
            return digitsAfterPeriod;
        }

        public static string dec2frac(string x)
        {
            double res = 0;
            double.TryParse(x, out res);
            // Snaps to the nearest 1/64 first. For 2.375 this gives N_trunc 2, N_dec 0.375,
            // denominator 1000, numerator 375, GCD 125 and the text "2 3/8".
            res = (Math.Round(res * 64) / 64);
            double N = res > 0 ? res : -res;
            double N_trunc = Math.Floor(N);
            double N_dec = roundresult(N - N_trunc); // useless (DIVIDING FOR ROUNDING) -> diminuisce l'accuratezza
            double N_decDigits = digits_after_period(N); // 0 caso virgola, 1 caso 1 cifra dopo la ., dipende!

            double denom_nume = Math.Round(Math.Pow(10, N_decDigits)); //10
            double numerator_unROUNDED = Math.Round(N_dec * denom_nume);//10 * n.dec
            int digitRnumerator = numerator_unROUNDED.ToString().Length;
            bool approximatedVersion = digitRnumerator > 8;
            double GCD = gcd2(numerator_unROUNDED, denom_nume,approximatedVersion);
            double numerator = Math.Round(numerator_unROUNDED / GCD);
            double denominator = Math.Round(denom_nume / GCD);
            string WholeNumStr = (res < 0 ? "-" : "") + N_trunc.ToString();
            // A zero numerator, as for whole values, leaves only the whole part such as "3"; a
            // negative input keeps its '-' before the whole part.
            if (numerator!=0)
                WholeNumStr += " " + numerator.ToString() + "/" + denominator.ToString();

            return WholeNumStr;
        }

        /// <summary>
        /// Converts millimetres to inches at 25.4 mm per inch, for example 50.8 mm gives 2 inches,
        /// as decimal inches, inches with a fraction, and whole feet with the remaining inches
        /// (for example 1' 3.5").
        /// </summary>
        public static InchResult mis2inches(double value_mm)
        {
            double inches = value_mm / 25.4;
            // inchesFixed is rounded before the sign is dropped, so decimalInches keeps a minus
            // sign while the fraction and feet strings use the magnitude; 381 mm gives 15, "15"
            // and 1' 3".
            double inchesFixed = roundresult(inches);  if (inches < 0) { inches = -inches;}
            string inchesFraction = dec2frac(inches.ToString()); 
            double numFeet = Math.Floor(inches / 12);
            double restInch = roundresult(inches - numFeet * 12);
            return new InchResult(inchesFixed.ToString(), inchesFraction, numFeet.ToString() + "' " + restInch.ToString() + "\"");
        }

    }
}
