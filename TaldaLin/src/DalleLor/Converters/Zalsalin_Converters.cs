/*
 * Converts and formats measurements for the units of the TipiMisura enum. The scale factors in
 * Mis2str and str2mis show the stored units: millimetres for lengths, cubic millimetres for
 * volumes and kilograms for weights. Mis2str turns a stored value into display text through
 * InchConverter, and str2mis parses text back into the stored unit. getSimbol and getMeasure map
 * enum values to and from short strings.
 */
using System;

namespace DalleLor.Converters
{
    public static class Zalsalin_Converters
    {
        /// <summary>
        /// Pounds per kilogram: multiplying converts kg to lb and dividing converts lb to kg.
        /// </summary>
        const double Kilogram_To_Pound = 2.204623;
        /// <summary>
        /// Cubic millimetres in one cubic inch (25.4 cubed), so 2 cubic inches give 32774.128 mm³.
        /// </summary>
        const double Cubic_Inch_To_Cubic_Millimeter = 16387.064;

        public static double fromPoundToKG(double value)
        {
            // 10 lb gives about 4.536 kg.
            return value / Kilogram_To_Pound;
        }
        public static double fromKgToPound(double value)
        {
            return value * Kilogram_To_Pound;
        }
        public static double fromCubicInchesTomm2(double value)
        {
            /* Pollici cubi a mm cubi ***************************************/
            return value * Cubic_Inch_To_Cubic_Millimeter;
        }
        public static double frommm3ToCubicInches(double value)
        {
         /* millimetri cubi a pollici cubi ***************************************/
            return value / Cubic_Inch_To_Cubic_Millimeter;
        }

        public static string getSimbol(TipiMisura sigla)
        {
            switch(sigla)
            {
            case TipiMisura.Meters: return "m";
            case TipiMisura.Centimeters: return "cm";
            case TipiMisura.Millimiters: return "mm";

            case TipiMisura.FeetInchesAndFraction: return "inc";
            case TipiMisura.CubicMeters: return "Mc";
            case TipiMisura.Kilograms: return "Kg";
            case TipiMisura.CubicInches: return "Inc3";
            case TipiMisura.Pounds: return "Lbs";
            }
            // Reached for any value without a case above, such as undef.
            return "";
        }

        public static TipiMisura getMeasure(string sigla)
        {
            // sigla must not be null, since ToUpper is called on it; upper-casing makes the match
            // case-insensitive, and an unmatched code gives undef.
            sigla = sigla.ToUpper();
            switch (sigla)
            {
                case "M": return TipiMisura.Meters;
                case "CM": return TipiMisura.Centimeters;
                case "MM": return TipiMisura.Millimiters;
                case "EX": return TipiMisura.FeetInchesAndFraction;
                case "CR": return TipiMisura.CubicMeters;
                case "KG": return TipiMisura.Kilograms;
                case "CI": return TipiMisura.CubicInches;
                case "LB": return TipiMisura.Pounds;
            }
            return TipiMisura.undef;
        }


        /// <summary>
        /// Extension on the stored value; lengths are scaled down from millimetres, so 2540 with
        /// Meters gives 2.54 and, at the default ndecimals of 1, the text "2.5"; CubicMeters
        /// divides mm³ by 10⁹, and undef prints the value unscaled.
        /// </summary>
        public static string Mis2str(this double misura, TipiMisura t = TipiMisura.undef, int ndecimals = 1)
        {
            string retRes = "";
            switch (t)
            {
                case TipiMisura.Meters: retRes = InchConverter.ToStringP(misura / 1000.0, ndecimals); break;
                case TipiMisura.Centimeters: retRes = InchConverter.ToStringP(misura / 10.0, ndecimals); break;
                case TipiMisura.Millimiters: retRes = InchConverter.ToStringP(misura, ndecimals); break;
                // Feet-and-inches output ignores ndecimals and takes its fraction text from
                // mis2inches, which rounds to sixty-fourths.
                case TipiMisura.FeetInchesAndFraction: retRes = InchConverter.mis2inches(misura).inchesFraction; break;
                case TipiMisura.CubicInches: return InchConverter.ToStringP(frommm3ToCubicInches(misura), ndecimals);
                case TipiMisura.Pounds: return InchConverter.ToStringP(fromKgToPound(misura), ndecimals);
                case TipiMisura.Kilograms: return InchConverter.ToStringP(misura, ndecimals);
                case TipiMisura.CubicMeters: return InchConverter.ToStringP(misura / 1000000000.0, ndecimals);
                default: retRes = InchConverter.ToStringP(misura, ndecimals); break;
            }
            return retRes;
        }


        /// <summary>
        /// Parses with the current culture and scales the result to millimetres, so "2" with
        /// Centimeters gives 20; text that fails to parse leaves 0.
        /// </summary>
        public static double str2mis(string misura, TipiMisura t = TipiMisura.undef)
        {
            double retRes = 0;
            switch (t)
            {
                case TipiMisura.Meters: Double.TryParse(misura, out retRes); retRes *= 1000.0; break;
                case TipiMisura.Centimeters: Double.TryParse(misura, out retRes); retRes *= 10.0; break;
                case TipiMisura.Millimiters: Double.TryParse(misura, out retRes); break;
                // Feet-and-inches text is not parsed and yields 0.
                case TipiMisura.FeetInchesAndFraction: retRes = 0; break;
                default: Double.TryParse(misura, out retRes); break;

            }
            return retRes;
        }

        public static double DegToRad(double angle)
        {
            // Degrees to radians: 180 gives π and 90 gives π/2.
            return Math.PI * angle / 180.0;
        }
    }
}
