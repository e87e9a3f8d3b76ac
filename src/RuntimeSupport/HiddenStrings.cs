// The hidden-string and runtime helpers the code calls by their generated names. A hidden
// string is never decoded: each helper returns a placeholder made from the id alone ("s" + id),
// and a check by id returns the value under which its caller does its work.
using System.Collections.Generic;

namespace eCWcf2YQx4W78qU84W
{
    internal static class etHPOCsowaidXHdSp8
    {
        // Ids whose callers do their work when the check answers true; every other id answers
        // false.
        private static readonly HashSet<int> TrueChecks = new HashSet<int>
        {
            3612, // SystemClock.ApplyTime sets the clock
            2300, // Rc4Transform.ResetState runs the RC4 key schedule
            648, // GZipCompressor.PrepareHeader builds the GZip header
            652, // GZipCompressor.PrepareTrailer builds the GZip trailer
            668, // GZipDecompressor.SetInput takes the GZip input
            896, // LocalItem.SetFileTimes sets the file times
            3024, // CancellationSource.Dispose releases its registrations
            3028, // CancellationSource.Cancel runs the registered callbacks
            1624, // CspPrivateKey.DeleteKeyContainer deletes the container
            3448, // WordArrayConversion.WriteWordsToSegment writes the words
            3452, // WordArrayConversion.ParseHexInto parses the hex text
            3468, // WordArrayConversion.WriteWords writes the words (BigInteger.GetBytes)
            3476, // WordArrayAddition.Add adds
            3488, // WordArrayDivision.DivideByWords divides (BigInteger division)
        };

        internal static string eS7tS8GM4(int id)
        {
            return StringDecryptor.Get(id);
        }

        internal static bool eWx3g6sB7(int id)
        {
            return TrueChecks.Contains(id);
        }
    }
}

namespace eC7UMYxffwgYWLHCJH
{
    internal static class edVKxZeMKiqSgyh97v
    {
        internal static void SLV0fFIsptsZtjvFft17()
        {
            global::RuntimeSupport.RuntimeHooks.Initialize();
        }
    }
}

internal static class StringDecryptor
{
    internal static string Get(int id)
    {
        return "s" + id;
    }
}
