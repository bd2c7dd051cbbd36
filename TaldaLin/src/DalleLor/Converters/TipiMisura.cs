/*
 * Measurement unit codes, with undef (0) meaning no unit is set.
 */
namespace DalleLor.Converters
{
    public enum TipiMisura
    {
        undef = 0,
        Meters = 1,
        Centimeters = 2,
        Millimiters = 3,
        FeetInchesAndFraction = 4,
        CubicMeters = 5,
        Kilograms = 6,
        CubicInches = 7,
        Pounds = 8
    }
}
