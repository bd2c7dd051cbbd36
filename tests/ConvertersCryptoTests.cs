/*
 * Checks the DalleLor unit converters and RSA helpers. Lengths are held in millimetres, volumes in
 * cubic millimetres and weights in kilograms; Mis2str formats such a value in a chosen unit with
 * an optional number of decimals, and str2mis parses text back into the base unit. The RSA facts
 * make a fresh 2048-bit key, pass its CSP blob or XML export to the helpers, and check round trips
 * and the exception text on bad input.
 */
using System;
using System.Security.Cryptography;
using DalleLor.Converters;
using RSA = DalleLor.Cypher.RSA;
using DalleLor.TokenRF;
using Xunit;

public class ConvertersCryptoTests
{
    [Fact]
    public void ConvertersFormatAndParseUnits()
    {
        Assert.Equal(4.536, Zalsalin_Converters.fromPoundToKG(10), 3);
        Assert.Equal("1.5", 1500.0.Mis2str(TipiMisura.Meters));
        Assert.Equal("12.35", 123.456.Mis2str(TipiMisura.Centimeters, 2));
        // 16387.064 is the number of cubic millimetres in one cubic inch, and 2e9 mm³ is two cubic
        // metres.
        Assert.Equal("1", 16387.064.Mis2str(TipiMisura.CubicInches));
        // 10 kg is about 22.05 lb, printed as 22 when zero decimals are asked for.
        Assert.Equal("22", 10.0.Mis2str(TipiMisura.Pounds, 0));
        Assert.Equal("2", 2e9.Mis2str(TipiMisura.CubicMeters));
        Assert.Equal(1500, Zalsalin_Converters.str2mis("1.5", TipiMisura.Meters));
        // Text that does not parse gives zero rather than an exception.
        Assert.Equal(0, Zalsalin_Converters.str2mis("abc", TipiMisura.Millimiters));
        Assert.Equal(TipiMisura.CubicInches, Zalsalin_Converters.getMeasure("ci"));
        Assert.Equal(TipiMisura.undef, Zalsalin_Converters.getMeasure("zz"));
        Assert.Equal("Lbs", Zalsalin_Converters.getSimbol(TipiMisura.Pounds));
    }

    [Fact]
    public void InchFractionsSnapToSixtyFourths()
    {
        // The culture is switched between the invariant one and it-IT to show the fraction format
        // ignores the decimal separator, then restored in finally so later tests keep theirs.
        var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        try {
            foreach (var name in new[] { "", "it-IT" }) {
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(name);
                // 63.5 mm is 2.5 in, printed as whole inches plus a reduced fraction; 50.8 mm is
                // exactly 2 in, so no fraction appears.
                Assert.Equal("2 1/2", 63.5.Mis2str(TipiMisura.FeetInchesAndFraction));
                Assert.Equal("2", 50.8.Mis2str(TipiMisura.FeetInchesAndFraction));
                // 0.3 in is 19.2 sixty-fourths, which snaps to 19/64.
                Assert.Equal("0 19/64", (0.3 * 25.4).Mis2str(TipiMisura.FeetInchesAndFraction));
            }
        }
        finally {
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    [Fact]
    public void RsaRoundTripsWithBlobAndXmlKeys()
    {
        var rsa = new RSACryptoServiceProvider(2048);
        string pub = Convert.ToBase64String(rsa.ExportCspBlob(false));
        string priv = Convert.ToBase64String(rsa.ExportCspBlob(true));
        Assert.Equal("héllo", RSA.Decrypt(priv, RSA.Encrypt(pub, "héllo")));
        Assert.Equal("xml", RSA.DecryptXML(rsa.ToXmlString(true), RSA.EncryptXML(rsa.ToXmlString(false), "xml")));
        // Empty plaintext encrypts to an empty string; failures surface as a plain Exception whose
        // message starts with "Crypto RSA:".
        Assert.Equal("", RSA.Encrypt(pub, ""));
        var e = Assert.Throws<Exception>(() => RSA.Decrypt(priv, "not base64!"));
        Assert.Equal("Crypto RSA:Invalid Encrypted data", e.Message);
        Assert.StartsWith("Crypto RSA:Not a valid Public Key", Assert.Throws<Exception>(() => RSA.Encrypt("AAAA", "x")).Message);
    }

    [Fact]
    public void RenderFarmTokenDecryptsBack()
    {
        var rsa = new RSACryptoServiceProvider(2048);
        // The token is encrypted with the public blob and decrypted with the private one; the copy
        // also carries a UTC timestamp string that begins with the current year.
        var token = new checkSumDataRF("farm.example", Convert.ToBase64String(rsa.ExportCspBlob(false)), "secret", "a@b.c");
        Assert.Equal("farm.example", token.serverAddr);
        var back = token.decrypt(Convert.ToBase64String(rsa.ExportCspBlob(true)));
        Assert.Equal("secret", back.internalPassword);
        Assert.Equal("a@b.c", back.mail);
        Assert.Equal(DateTime.Now.Year.ToString(), back.dateTimeUTC.Substring(0, 4));
        // A token built with no arguments decrypts to null.
        Assert.Null(new checkSumDataRF().decrypt(Convert.ToBase64String(rsa.ExportCspBlob(true))));
    }
}
