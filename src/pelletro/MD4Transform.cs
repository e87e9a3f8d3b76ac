/*
 * Compresses a 64-byte block into the four MD4 chaining words held by MDTransformBase. The block
 * is read as sixteen little-endian words, then put through three rounds of sixteen steps (Round1,
 * Round2, Round3), and the results are added back into the state.
 */
namespace pelletro;

internal class MD4Transform : MDTransformBase
{
    protected override void ProcessBlock(byte[] buffer, int offset)
    {
        uint a = stateA;
        uint b = stateB;
        uint c = stateC;
        uint d = stateD;

        // The caller must supply 64 bytes from offset, and the words go into the base class's
        // shared 16-entry buffer.
        for (int i = 0; i < words.Length; i++)
        {
            words[i] = ReadUInt32(buffer, offset);
            offset += 4;
        }

        // Each step updates one register in the repeating order a, d, c, b, and the first round
        // uses shifts 3, 7, 11 and 19.
        uint[] x = words;
        a = Round1(a, b, c, d, x[0], 3);
        d = Round1(d, a, b, c, x[1], 7);
        c = Round1(c, d, a, b, x[2], 11);
        b = Round1(b, c, d, a, x[3], 19);
        a = Round1(a, b, c, d, x[4], 3);
        d = Round1(d, a, b, c, x[5], 7);
        c = Round1(c, d, a, b, x[6], 11);
        b = Round1(b, c, d, a, x[7], 19);
        a = Round1(a, b, c, d, x[8], 3);
        d = Round1(d, a, b, c, x[9], 7);
        c = Round1(c, d, a, b, x[10], 11);
        b = Round1(b, c, d, a, x[11], 19);
        a = Round1(a, b, c, d, x[12], 3);
        d = Round1(d, a, b, c, x[13], 7);
        c = Round1(c, d, a, b, x[14], 11);
        b = Round1(b, c, d, a, x[15], 19);
        // Round two takes the words column-wise (0, 4, 8, 12, then 1, 5, 9, 13 and so on) with
        // shifts 3, 5, 9 and 13.
        a = Round2(a, b, c, d, x[0], 3);
        d = Round2(d, a, b, c, x[4], 5);
        c = Round2(c, d, a, b, x[8], 9);
        b = Round2(b, c, d, a, x[12], 13);
        a = Round2(a, b, c, d, x[1], 3);
        d = Round2(d, a, b, c, x[5], 5);
        c = Round2(c, d, a, b, x[9], 9);
        b = Round2(b, c, d, a, x[13], 13);
        a = Round2(a, b, c, d, x[2], 3);
        d = Round2(d, a, b, c, x[6], 5);
        c = Round2(c, d, a, b, x[10], 9);
        b = Round2(b, c, d, a, x[14], 13);
        a = Round2(a, b, c, d, x[3], 3);
        d = Round2(d, a, b, c, x[7], 5);
        c = Round2(c, d, a, b, x[11], 9);
        b = Round2(b, c, d, a, x[15], 13);
        // Round three visits the words in the order 0, 8, 4, 12, 2, 10, 6, 14, 1, 9, 5, 13, 3, 11,
        // 7, 15 with shifts 3, 9, 11 and 15.
        a = Round3(a, b, c, d, x[0], 3);
        d = Round3(d, a, b, c, x[8], 9);
        c = Round3(c, d, a, b, x[4], 11);
        b = Round3(b, c, d, a, x[12], 15);
        a = Round3(a, b, c, d, x[2], 3);
        d = Round3(d, a, b, c, x[10], 9);
        c = Round3(c, d, a, b, x[6], 11);
        b = Round3(b, c, d, a, x[14], 15);
        a = Round3(a, b, c, d, x[1], 3);
        d = Round3(d, a, b, c, x[9], 9);
        c = Round3(c, d, a, b, x[5], 11);
        b = Round3(b, c, d, a, x[13], 15);
        a = Round3(a, b, c, d, x[3], 3);
        d = Round3(d, a, b, c, x[11], 9);
        c = Round3(c, d, a, b, x[7], 11);
        b = Round3(b, c, d, a, x[15], 15);

        // Adding the results onto the saved values makes the next block continue from this one
        // instead of replacing it.
        stateA += a;
        stateB += b;
        stateC += c;
        stateD += d;
    }

    private static uint Round1(uint a, uint b, uint c, uint d, uint x, int s)
    {
        // (b & c) | (~b & d) takes each bit from c where b is 1 and from d where b is 0.
        return RotateLeft(a + ((b & c) | (~b & d)) + x, s);
    }

    private static uint Round2(uint a, uint b, uint c, uint d, uint x, int s)
    {
        // The mixing function sets a bit wherever at least two of b, c and d have it set.
        return RotateLeft(a + ((b & c) | (b & d) | (c & d)) + x + 1518500249u, s);
    }

    private static uint Round3(uint a, uint b, uint c, uint d, uint x, int s)
    {
        return RotateLeft(a + (b ^ c ^ d) + x + 1859775393u, s);
    }
}
